namespace Ralsarex.ZalviDex {
    using System.Reflection;
    
    
    /// <summary>
    ///   Uma classe de recurso de tipo de alta segurança, para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Esta classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // através de uma ferramenta, como ResGen ou Visual Studio.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen novamente
    // com a opção /str ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ralsarex.ZalviDex.Resources", typeof(Resources).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usam essa classe de recurso de tipo de alta segurança.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string late {
            get {
                return ResourceManager.GetString("late", resourceCulture);
            }
        }
        
        public static string N_days_left {
            get {
                return ResourceManager.GetString("N_days_left", resourceCulture);
            }
        }
        
        public static string N_day_s {
            get {
                return ResourceManager.GetString("N_day_s", resourceCulture);
            }
        }
        
        public static string N_hour_s {
            get {
                return ResourceManager.GetString("N_hour_s", resourceCulture);
            }
        }
        
        public static string N_minute_s {
            get {
                return ResourceManager.GetString("N_minute_s", resourceCulture);
            }
        }
        
        public static string phaseFLEXIABLE {
            get {
                return ResourceManager.GetString("phaseFLEXIABLE", resourceCulture);
            }
        }
        
        public static string phaseMANDATORY {
            get {
                return ResourceManager.GetString("phaseMANDATORY", resourceCulture);
            }
        }
        
        public static string until_the_next_pill {
            get {
                return ResourceManager.GetString("until_the_next_pill", resourceCulture);
            }
        }
        
        public static string can_pause_text {
            get {
                return ResourceManager.GetString("can_pause_text", resourceCulture);
            }
        }
        
        public static string use_protection_text {
            get {
                return ResourceManager.GetString("use_protection_text", resourceCulture);
            }
        }
        
        public static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        public static string ProductInformation {
            get {
                return ResourceManager.GetString("ProductInformation", resourceCulture);
            }
        }
        
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }
        
        public static string Privacy_policy {
            get {
                return ResourceManager.GetString("Privacy_policy", resourceCulture);
            }
        }
        
        public static string Imprint {
            get {
                return ResourceManager.GetString("Imprint", resourceCulture);
            }
        }
        
        public static string Technical_Complaint {
            get {
                return ResourceManager.GetString("Technical_Complaint", resourceCulture);
            }
        }
        
        public static string Benefits_And_Risks {
            get {
                return ResourceManager.GetString("Benefits_And_Risks", resourceCulture);
            }
        }
        
        public static string Contact {
            get {
                return ResourceManager.GetString("Contact", resourceCulture);
            }
        }
        
        public static string Caption {
            get {
                return ResourceManager.GetString("Caption", resourceCulture);
            }
        }
        
        public static string Ralsarex_Global {
            get {
                return ResourceManager.GetString("Ralsarex_Global", resourceCulture);
            }
        }
        
        public static string Report_adverse_event {
            get {
                return ResourceManager.GetString("Report_adverse_event", resourceCulture);
            }
        }
        
        public static string accept {
            get {
                return ResourceManager.GetString("accept", resourceCulture);
            }
        }
        
        public static string dont_accept {
            get {
                return ResourceManager.GetString("dont_accept", resourceCulture);
            }
        }
        
        public static string Terms_of_use {
            get {
                return ResourceManager.GetString("Terms_of_use", resourceCulture);
            }
        }
        
        public static string cycle_not_configured {
            get {
                return ResourceManager.GetString("cycle_not_configured", resourceCulture);
            }
        }
        
        public static string N_blister {
            get {
                return ResourceManager.GetString("N_blister", resourceCulture);
            }
        }
        
        public static string edit_user_action_text {
            get {
                return ResourceManager.GetString("edit_user_action_text", resourceCulture);
            }
        }
        
        public static string UA_SHOULD_PAUSE {
            get {
                return ResourceManager.GetString("UA_SHOULD_PAUSE", resourceCulture);
            }
        }
        
        public static string UA_SHOULD_RECYCLE {
            get {
                return ResourceManager.GetString("UA_SHOULD_RECYCLE", resourceCulture);
            }
        }
        
        public static string UA_SHOULD_TAKE_ONE_PILL {
            get {
                return ResourceManager.GetString("UA_SHOULD_TAKE_ONE_PILL", resourceCulture);
            }
        }
        
        public static string UA_SHOULD_TAKE_TWO_PILLS {
            get {
                return ResourceManager.GetString("UA_SHOULD_TAKE_TWO_PILLS", resourceCulture);
            }
        }
        
        public static string UA_SHOULD_TAKE_TWO_PILLS_OR_PAUSE {
            get {
                return ResourceManager.GetString("UA_SHOULD_TAKE_TWO_PILLS_OR_PAUSE", resourceCulture);
            }
        }
        
        public static string UA_WAIT_NEXT_PILL {
            get {
                return ResourceManager.GetString("UA_WAIT_NEXT_PILL", resourceCulture);
            }
        }
        
        public static string i_got_it {
            get {
                return ResourceManager.GetString("i_got_it", resourceCulture);
            }
        }
        
        public static string pause_button_not_allowed_text {
            get {
                return ResourceManager.GetString("pause_button_not_allowed_text", resourceCulture);
            }
        }
        
        public static string pause_button_text {
            get {
                return ResourceManager.GetString("pause_button_text", resourceCulture);
            }
        }
        
        public static string cancel_pause_button_text {
            get {
                return ResourceManager.GetString("cancel_pause_button_text", resourceCulture);
            }
        }
        
        public static string pause_day {
            get {
                return ResourceManager.GetString("pause_day", resourceCulture);
            }
        }
        
        public static string pause_not_allowed_text {
            get {
                return ResourceManager.GetString("pause_not_allowed_text", resourceCulture);
            }
        }
        
        public static string UA_SHOULD_PAUSE_PLUS_ONE_PILL {
            get {
                return ResourceManager.GetString("UA_SHOULD_PAUSE_PLUS_ONE_PILL", resourceCulture);
            }
        }
        
        public static string UA_SHOULD_PAUSE_PLUS_TWO_PILLS {
            get {
                return ResourceManager.GetString("UA_SHOULD_PAUSE_PLUS_TWO_PILLS", resourceCulture);
            }
        }
        
        public static string UA_END_OF_CYCLE {
            get {
                return ResourceManager.GetString("UA_END_OF_CYCLE", resourceCulture);
            }
        }
        
        public static string UA_BUTTON_SHOULD_TAKE_TWO_PILLS {
            get {
                return ResourceManager.GetString("UA_BUTTON_SHOULD_TAKE_TWO_PILLS", resourceCulture);
            }
        }
        
        public static string UA_BUTTON_SHOULD_PAUSE {
            get {
                return ResourceManager.GetString("UA_BUTTON_SHOULD_PAUSE", resourceCulture);
            }
        }
        
        public static string pause_count_zero {
            get {
                return ResourceManager.GetString("pause_count_zero", resourceCulture);
            }
        }
        
        public static string UA_BUTTON_END_OF_CYCLE {
            get {
                return ResourceManager.GetString("UA_BUTTON_END_OF_CYCLE", resourceCulture);
            }
        }
        
        public static string UA_BUTTON_SHOULD_PAUSE_PLUS_ONE_PILL {
            get {
                return ResourceManager.GetString("UA_BUTTON_SHOULD_PAUSE_PLUS_ONE_PILL", resourceCulture);
            }
        }
        
        public static string UA_BUTTON_SHOULD_PAUSE_PLUS_TWO_PILLS {
            get {
                return ResourceManager.GetString("UA_BUTTON_SHOULD_PAUSE_PLUS_TWO_PILLS", resourceCulture);
            }
        }
        
        public static string UA_BUTTON_SHOULD_RECYCLE {
            get {
                return ResourceManager.GetString("UA_BUTTON_SHOULD_RECYCLE", resourceCulture);
            }
        }
        
        public static string UA_BUTTON_SHOULD_TAKE_ONE_PILL {
            get {
                return ResourceManager.GetString("UA_BUTTON_SHOULD_TAKE_ONE_PILL", resourceCulture);
            }
        }
        
        public static string UA_BUTTON_SHOULD_TAKE_TWO_PILLS_OR_PAUSE {
            get {
                return ResourceManager.GetString("UA_BUTTON_SHOULD_TAKE_TWO_PILLS_OR_PAUSE", resourceCulture);
            }
        }
        
        public static string UA_TITLE_SHOULD_PAUSE {
            get {
                return ResourceManager.GetString("UA_TITLE_SHOULD_PAUSE", resourceCulture);
            }
        }
        
        public static string UA_TITLE_SHOULD_PAUSE_PLUS_ONE_PILL {
            get {
                return ResourceManager.GetString("UA_TITLE_SHOULD_PAUSE_PLUS_ONE_PILL", resourceCulture);
            }
        }
        
        public static string UA_TITLE_SHOULD_PAUSE_PLUS_TWO_PILLS {
            get {
                return ResourceManager.GetString("UA_TITLE_SHOULD_PAUSE_PLUS_TWO_PILLS", resourceCulture);
            }
        }
        
        public static string UA_TITLE_SHOULD_RECYCLE {
            get {
                return ResourceManager.GetString("UA_TITLE_SHOULD_RECYCLE", resourceCulture);
            }
        }
        
        public static string UA_TITLE_SHOULD_TAKE_ONE_PILL {
            get {
                return ResourceManager.GetString("UA_TITLE_SHOULD_TAKE_ONE_PILL", resourceCulture);
            }
        }
        
        public static string UA_TITLE_SHOULD_TAKE_TWO_PILLS {
            get {
                return ResourceManager.GetString("UA_TITLE_SHOULD_TAKE_TWO_PILLS", resourceCulture);
            }
        }
        
        public static string UA_TITLE_SHOULD_TAKE_TWO_PILLS_OR_PAUSE {
            get {
                return ResourceManager.GetString("UA_TITLE_SHOULD_TAKE_TWO_PILLS_OR_PAUSE", resourceCulture);
            }
        }
        
        public static string UA_TITLE_WAIT_NEXT_PILL {
            get {
                return ResourceManager.GetString("UA_TITLE_WAIT_NEXT_PILL", resourceCulture);
            }
        }
        
        public static string UA_BUTTON_SHOULD_PAUSE_NEAR_END {
            get {
                return ResourceManager.GetString("UA_BUTTON_SHOULD_PAUSE_NEAR_END", resourceCulture);
            }
        }
        
        public static string UA_SHOULD_PAUSE_NEAR_END {
            get {
                return ResourceManager.GetString("UA_SHOULD_PAUSE_NEAR_END", resourceCulture);
            }
        }
        
        public static string UA_TITLE_END_OF_CYCLE {
            get {
                return ResourceManager.GetString("UA_TITLE_END_OF_CYCLE", resourceCulture);
            }
        }
        
        public static string UA_TITLE_SHOULD_PAUSE_NEAR_END {
            get {
                return ResourceManager.GetString("UA_TITLE_SHOULD_PAUSE_NEAR_END", resourceCulture);
            }
        }
        
        public static string AlarmIsOn {
            get {
                return ResourceManager.GetString("AlarmIsOn", resourceCulture);
            }
        }
        
        public static string TakePillHourMinute {
            get {
                return ResourceManager.GetString("TakePillHourMinute", resourceCulture);
            }
        }
        
        public static string AlarmRepeatMinutes {
            get {
                return ResourceManager.GetString("AlarmRepeatMinutes", resourceCulture);
            }
        }
        
        public static string each_N_minutes {
            get {
                return ResourceManager.GetString("each_N_minutes", resourceCulture);
            }
        }
        
        public static string TookPillMessage {
            get {
                return ResourceManager.GetString("TookPillMessage", resourceCulture);
            }
        }
        
        public static string TookPill {
            get {
                return ResourceManager.GetString("TookPill", resourceCulture);
            }
        }
        
        public static string TookPillList {
            get {
                return ResourceManager.GetString("TookPillList", resourceCulture);
            }
        }
        
        public static string Save {
            get {
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        public static string ALERT_MESSAGE_TIME_TO_TAKE_PILL {
            get {
                return ResourceManager.GetString("ALERT_MESSAGE_TIME_TO_TAKE_PILL", resourceCulture);
            }
        }
        
        public static string Restart {
            get {
                return ResourceManager.GetString("Restart", resourceCulture);
            }
        }
        
        public static string no_repeat {
            get {
                return ResourceManager.GetString("no_repeat", resourceCulture);
            }
        }
        
        public static string changeSettings {
            get {
                return ResourceManager.GetString("changeSettings", resourceCulture);
            }
        }
        
        public static string restartWarnning {
            get {
                return ResourceManager.GetString("restartWarnning", resourceCulture);
            }
        }
        
        public static string use_protection_header {
            get {
                return ResourceManager.GetString("use_protection_header", resourceCulture);
            }
        }
        
        public static string N_hours_left {
            get {
                return ResourceManager.GetString("N_hours_left", resourceCulture);
            }
        }
        
        public static string N_minutes_left {
            get {
                return ResourceManager.GetString("N_minutes_left", resourceCulture);
            }
        }
        
        public static string pause_not_allowed_header {
            get {
                return ResourceManager.GetString("pause_not_allowed_header", resourceCulture);
            }
        }
        
        public static string restarting {
            get {
                return ResourceManager.GetString("restarting", resourceCulture);
            }
        }
        
        public static string restartWarnning2 {
            get {
                return ResourceManager.GetString("restartWarnning2", resourceCulture);
            }
        }
        
        public static string open_pdf {
            get {
                return ResourceManager.GetString("open_pdf", resourceCulture);
            }
        }
        
        public static string Did_you_take_the_pill_yesterday {
            get {
                return ResourceManager.GetString("Did_you_take_the_pill_yesterday", resourceCulture);
            }
        }
        
        public static string no {
            get {
                return ResourceManager.GetString("no", resourceCulture);
            }
        }
        
        public static string yes {
            get {
                return ResourceManager.GetString("yes", resourceCulture);
            }
        }
        
        public static string Yesterday_ {
            get {
                return ResourceManager.GetString("Yesterday_", resourceCulture);
            }
        }
        
        public static string each_N_hours {
            get {
                return ResourceManager.GetString("each_N_hours", resourceCulture);
            }
        }
        
        public static string TimeZoneChangedMessage1 {
            get {
                return ResourceManager.GetString("TimeZoneChangedMessage1", resourceCulture);
            }
        }
        
        public static string TimeZoneChangedMessage2 {
            get {
                return ResourceManager.GetString("TimeZoneChangedMessage2", resourceCulture);
            }
        }
        
        public static string TimeZoneChangedMessage3 {
            get {
                return ResourceManager.GetString("TimeZoneChangedMessage3", resourceCulture);
            }
        }
        
        public static string TimeZoneChangedTitle {
            get {
                return ResourceManager.GetString("TimeZoneChangedTitle", resourceCulture);
            }
        }
        
        public static string are_you_sure_pause {
            get {
                return ResourceManager.GetString("are_you_sure_pause", resourceCulture);
            }
        }
        
        public static string allPillsOk {
            get {
                return ResourceManager.GetString("allPillsOk", resourceCulture);
            }
        }
        
        public static string dontKnow {
            get {
                return ResourceManager.GetString("dontKnow", resourceCulture);
            }
        }
        
        public static string pause_not_allowed_text_ZERO {
            get {
                return ResourceManager.GetString("pause_not_allowed_text_ZERO", resourceCulture);
            }
        }
        
        public static string pause_not_recommended_warning {
            get {
                return ResourceManager.GetString("pause_not_recommended_warning", resourceCulture);
            }
        }
        
        public static string changeTimeWarning {
            get {
                return ResourceManager.GetString("changeTimeWarning", resourceCulture);
            }
        }
        
        public static string captionPAUSE {
            get {
                return ResourceManager.GetString("captionPAUSE", resourceCulture);
            }
        }
        
        public static string captionPILLJUMPED {
            get {
                return ResourceManager.GetString("captionPILLJUMPED", resourceCulture);
            }
        }
        
        public static string captionPILLNOTTAKEN {
            get {
                return ResourceManager.GetString("captionPILLNOTTAKEN", resourceCulture);
            }
        }
        
        public static string captionPILLTAKEN {
            get {
                return ResourceManager.GetString("captionPILLTAKEN", resourceCulture);
            }
        }
        
        public static string captionPILLTAKENLATE {
            get {
                return ResourceManager.GetString("captionPILLTAKENLATE", resourceCulture);
            }
        }
        
        public static string Continue {
            get {
                return ResourceManager.GetString("Continue", resourceCulture);
            }
        }
        
        public static string N_second_s {
            get {
                return ResourceManager.GetString("N_second_s", resourceCulture);
            }
        }
        
        public static string databaseError_message {
            get {
                return ResourceManager.GetString("databaseError_message", resourceCulture);
            }
        }
        
        public static string databaseError_title {
            get {
                return ResourceManager.GetString("databaseError_title", resourceCulture);
            }
        }
        
        public static string ok {
            get {
                return ResourceManager.GetString("ok", resourceCulture);
            }
        }
        
        public static string phaseHelpFLEXIABLE {
            get {
                return ResourceManager.GetString("phaseHelpFLEXIABLE", resourceCulture);
            }
        }
        
        public static string phaseHelpMANDATORY {
            get {
                return ResourceManager.GetString("phaseHelpMANDATORY", resourceCulture);
            }
        }
        
        public static string ALERT_MESSAGE_PAUSE_LAST_DAY {
            get {
                return ResourceManager.GetString("ALERT_MESSAGE_PAUSE_LAST_DAY", resourceCulture);
            }
        }
        
        public static string ALERT_TITLE_PAUSE_LAST_DAY {
            get {
                return ResourceManager.GetString("ALERT_TITLE_PAUSE_LAST_DAY", resourceCulture);
            }
        }
        
        public static string UA_BUTTON_SHOULD_TAKE_ONE_PILL_1H {
            get {
                return ResourceManager.GetString("UA_BUTTON_SHOULD_TAKE_ONE_PILL_1H", resourceCulture);
            }
        }
        
        public static string GATrackIsOn {
            get {
                return ResourceManager.GetString("GATrackIsOn", resourceCulture);
            }
        }
        
        public static string GATextDetails {
            get {
                return ResourceManager.GetString("GATextDetails", resourceCulture);
            }
        }
        
        public static string BleedText1 {
            get {
                return ResourceManager.GetString("BleedText1", resourceCulture);
            }
        }
        
        public static string BleedText2 {
            get {
                return ResourceManager.GetString("BleedText2", resourceCulture);
            }
        }
        
        public static string BleedText3 {
            get {
                return ResourceManager.GetString("BleedText3", resourceCulture);
            }
        }
        
        public static string Did_you_bleed_today {
            get {
                return ResourceManager.GetString("Did_you_bleed_today", resourceCulture);
            }
        }
        
        public static string SOUNDNAME_baby {
            get {
                return ResourceManager.GetString("SOUNDNAME_baby", resourceCulture);
            }
        }
        
        public static string SOUNDNAME_chimes {
            get {
                return ResourceManager.GetString("SOUNDNAME_chimes", resourceCulture);
            }
        }
        
        public static string SOUNDNAME_Default {
            get {
                return ResourceManager.GetString("SOUNDNAME_Default", resourceCulture);
            }
        }
        
        public static string SOUNDNAME_cute {
            get {
                return ResourceManager.GetString("SOUNDNAME_cute", resourceCulture);
            }
        }
        
        public static string SOUNDNAME_doorbell {
            get {
                return ResourceManager.GetString("SOUNDNAME_doorbell", resourceCulture);
            }
        }
        
        public static string SOUNDNAME_marimba {
            get {
                return ResourceManager.GetString("SOUNDNAME_marimba", resourceCulture);
            }
        }
        
        public static string SOUNDNAME_sparrow {
            get {
                return ResourceManager.GetString("SOUNDNAME_sparrow", resourceCulture);
            }
        }
        
        public static string SOUNDNAME_warn {
            get {
                return ResourceManager.GetString("SOUNDNAME_warn", resourceCulture);
            }
        }
        
        public static string Do_you_want_to_answer_a_poll {
            get {
                return ResourceManager.GetString("Do_you_want_to_answer_a_poll", resourceCulture);
            }
        }
        
        public static string BleedText4 {
            get {
                return ResourceManager.GetString("BleedText4", resourceCulture);
            }
        }
        
        public static string Data_privacy {
            get {
                return ResourceManager.GetString("Data_privacy", resourceCulture);
            }
        }
        
        public static string Data_privacyText {
            get {
                return ResourceManager.GetString("Data_privacyText", resourceCulture);
            }
        }
        
        public static string Data_privacyText2 {
            get {
                return ResourceManager.GetString("Data_privacyText2", resourceCulture);
            }
        }
        
        public static string Data_privacyTitle {
            get {
                return ResourceManager.GetString("Data_privacyTitle", resourceCulture);
            }
        }
        
        public static string My_agenda {
            get {
                return ResourceManager.GetString("My_agenda", resourceCulture);
            }
        }
        
        public static string My_agenda_Select {
            get {
                return ResourceManager.GetString("My_agenda_Select", resourceCulture);
            }
        }
        
        public static string My_agenda_Cancel {
            get {
                return ResourceManager.GetString("My_agenda_Cancel", resourceCulture);
            }
        }
        
        public static string Services {
            get {
                return ResourceManager.GetString("Services", resourceCulture);
            }
        }
        
        public static string RalsarexParaVoce {
            get {
                return ResourceManager.GetString("RalsarexParaVoce", resourceCulture);
            }
        }
        
        public static string new_event {
            get {
                return ResourceManager.GetString("new_event", resourceCulture);
            }
        }
        
        public static string name_event {
            get {
                return ResourceManager.GetString("name_event", resourceCulture);
            }
        }
        
        public static string select_duration {
            get {
                return ResourceManager.GetString("select_duration", resourceCulture);
            }
        }
        
        public static string report_data_event {
            get {
                return ResourceManager.GetString("report_data_event", resourceCulture);
            }
        }
        
        public static string Tap_a_day_to_add_edit {
            get {
                return ResourceManager.GetString("Tap_a_day_to_add_edit", resourceCulture);
            }
        }
        
        public static string Did_you_take_the_pill_these_last_days {
            get {
                return ResourceManager.GetString("Did_you_take_the_pill_these_last_days", resourceCulture);
            }
        }
        
        public static string done {
            get {
                return ResourceManager.GetString("done", resourceCulture);
            }
        }
        
        public static string Touch_a_pill_to_changed_it {
            get {
                return ResourceManager.GetString("Touch_a_pill_to_changed_it", resourceCulture);
            }
        }
        
        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }
        
        public static string DaysSincePauseLabel {
            get {
                return ResourceManager.GetString("DaysSincePauseLabel", resourceCulture);
            }
        }
        
        public static string PillsOnBlisterLabel {
            get {
                return ResourceManager.GetString("PillsOnBlisterLabel", resourceCulture);
            }
        }
        
        public static string DidYouPauseLabel {
            get {
                return ResourceManager.GetString("DidYouPauseLabel", resourceCulture);
            }
        }
        
        public static string FirstTimeResetText {
            get {
                return ResourceManager.GetString("FirstTimeResetText", resourceCulture);
            }
        }
        
        public static string PillsTakenLabel {
            get {
                return ResourceManager.GetString("PillsTakenLabel", resourceCulture);
            }
        }
        
        public static string madePauseText {
            get {
                return ResourceManager.GetString("madePauseText", resourceCulture);
            }
        }
        
        public static string notMadePauseText {
            get {
                return ResourceManager.GetString("notMadePauseText", resourceCulture);
            }
        }
        
        public static string IdontKnow {
            get {
                return ResourceManager.GetString("IdontKnow", resourceCulture);
            }
        }
        
        public static string IhaveNeverMadePause {
            get {
                return ResourceManager.GetString("IhaveNeverMadePause", resourceCulture);
            }
        }
        
        public static string N_days_ago {
            get {
                return ResourceManager.GetString("N_days_ago", resourceCulture);
            }
        }
        
        public static string Today {
            get {
                return ResourceManager.GetString("Today", resourceCulture);
            }
        }
        
        public static string Yesterday {
            get {
                return ResourceManager.GetString("Yesterday", resourceCulture);
            }
        }
        
        public static string change {
            get {
                return ResourceManager.GetString("change", resourceCulture);
            }
        }
        
        public static string cancel {
            get {
                return ResourceManager.GetString("cancel", resourceCulture);
            }
        }
        
        public static string Select {
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }
        
        public static string Tap_a_day_to_add_edit2 {
            get {
                return ResourceManager.GetString("Tap_a_day_to_add_edit2", resourceCulture);
            }
        }
        
        public static string Click_here_to_edit_pause {
            get {
                return ResourceManager.GetString("Click_here_to_edit_pause", resourceCulture);
            }
        }
        
        public static string RemoveLastPause {
            get {
                return ResourceManager.GetString("RemoveLastPause", resourceCulture);
            }
        }
        
        public static string pause_event_warning {
            get {
                return ResourceManager.GetString("pause_event_warning", resourceCulture);
            }
        }
        
        public static string Event {
            get {
                return ResourceManager.GetString("Event", resourceCulture);
            }
        }
        
        public static string N_days {
            get {
                return ResourceManager.GetString("N_days", resourceCulture);
            }
        }
        
        public static string one_day {
            get {
                return ResourceManager.GetString("one_day", resourceCulture);
            }
        }
        
        public static string useDeviceCalendar {
            get {
                return ResourceManager.GetString("useDeviceCalendar", resourceCulture);
            }
        }
        
        public static string This_event_is_at_your_N_calendar {
            get {
                return ResourceManager.GetString("This_event_is_at_your_N_calendar", resourceCulture);
            }
        }
        
        public static string CalendarPermission_Text {
            get {
                return ResourceManager.GetString("CalendarPermission_Text", resourceCulture);
            }
        }
        
        public static string CalendarPermission_Title {
            get {
                return ResourceManager.GetString("CalendarPermission_Title", resourceCulture);
            }
        }
        
        public static string StoragePermission_Text {
            get {
                return ResourceManager.GetString("StoragePermission_Text", resourceCulture);
            }
        }
        
        public static string StoragePermission_Title {
            get {
                return ResourceManager.GetString("StoragePermission_Title", resourceCulture);
            }
        }
        
        public static string OtherEventsAtThisDay {
            get {
                return ResourceManager.GetString("OtherEventsAtThisDay", resourceCulture);
            }
        }
        
        public static string EventName {
            get {
                return ResourceManager.GetString("EventName", resourceCulture);
            }
        }
        
        public static string TookPillListDate {
            get {
                return ResourceManager.GetString("TookPillListDate", resourceCulture);
            }
        }
        
        public static string see_you_agenda {
            get {
                return ResourceManager.GetString("see_you_agenda", resourceCulture);
            }
        }
        
        public static string Agenda {
            get {
                return ResourceManager.GetString("Agenda", resourceCulture);
            }
        }
        
        public static string WhatsNew_Title {
            get {
                return ResourceManager.GetString("WhatsNew_Title", resourceCulture);
            }
        }
        
        public static string WhatsNew_Text {
            get {
                return ResourceManager.GetString("WhatsNew_Text", resourceCulture);
            }
        }
        
        public static string PillTaken {
            get {
                return ResourceManager.GetString("PillTaken", resourceCulture);
            }
        }
        
        public static string PauseStarted {
            get {
                return ResourceManager.GetString("PauseStarted", resourceCulture);
            }
        }
        
        public static string Undo {
            get {
                return ResourceManager.GetString("Undo", resourceCulture);
            }
        }
        
        public static string ServicesText {
            get {
                return ResourceManager.GetString("ServicesText", resourceCulture);
            }
        }
        
        public static string UA_BUTTON_DONT_REMIND_ME {
            get {
                return ResourceManager.GetString("UA_BUTTON_DONT_REMIND_ME", resourceCulture);
            }
        }
        
        public static string UA_BUTTON_NOT_YET {
            get {
                return ResourceManager.GetString("UA_BUTTON_NOT_YET", resourceCulture);
            }
        }
        
        public static string Buy {
            get {
                return ResourceManager.GetString("Buy", resourceCulture);
            }
        }
        
        public static string CRM {
            get {
                return ResourceManager.GetString("CRM", resourceCulture);
            }
        }
        
        public static string UF {
            get {
                return ResourceManager.GetString("UF", resourceCulture);
            }
        }
        
        public static string ValidateCRM_Title {
            get {
                return ResourceManager.GetString("ValidateCRM_Title", resourceCulture);
            }
        }
        
        public static string ValidateCRM_Text {
            get {
                return ResourceManager.GetString("ValidateCRM_Text", resourceCulture);
            }
        }
        
        public static string ValidateCRM_Error {
            get {
                return ResourceManager.GetString("ValidateCRM_Error", resourceCulture);
            }
        }
        
        public static string ValidateCRM_InternetConnection {
            get {
                return ResourceManager.GetString("ValidateCRM_InternetConnection", resourceCulture);
            }
        }
        
        public static string Products_Empty {
            get {
                return ResourceManager.GetString("Products_Empty", resourceCulture);
            }
        }
        
        public static string Products_Error {
            get {
                return ResourceManager.GetString("Products_Error", resourceCulture);
            }
        }
        
        public static string Buy_Text {
            get {
                return ResourceManager.GetString("Buy_Text", resourceCulture);
            }
        }
        
        public static string Buy_Warning {
            get {
                return ResourceManager.GetString("Buy_Warning", resourceCulture);
            }
        }
        
        public static string Redirect_Warning {
            get {
                return ResourceManager.GetString("Redirect_Warning", resourceCulture);
            }
        }
        
        public static string Buy_Button {
            get {
                return ResourceManager.GetString("Buy_Button", resourceCulture);
            }
        }
        
        public static string Price {
            get {
                return ResourceManager.GetString("Price", resourceCulture);
            }
        }
        
        public static string FidelityPrice {
            get {
                return ResourceManager.GetString("FidelityPrice", resourceCulture);
            }
        }
        
        public static string Backup {
            get {
                return ResourceManager.GetString("Backup", resourceCulture);
            }
        }
        
        public static string BackupText {
            get {
                return ResourceManager.GetString("BackupText", resourceCulture);
            }
        }
        
        public static string BackupText2 {
            get {
                return ResourceManager.GetString("BackupText2", resourceCulture);
            }
        }
        
        public static string BackupText3 {
            get {
                return ResourceManager.GetString("BackupText3", resourceCulture);
            }
        }
        
        public static string BackupText4 {
            get {
                return ResourceManager.GetString("BackupText4", resourceCulture);
            }
        }
        
        public static string Backup_iCloud {
            get {
                return ResourceManager.GetString("Backup_iCloud", resourceCulture);
            }
        }
        
        public static string Backup_iCloud_Steps {
            get {
                return ResourceManager.GetString("Backup_iCloud_Steps", resourceCulture);
            }
        }
        
        public static string Backup_GoogleDrive {
            get {
                return ResourceManager.GetString("Backup_GoogleDrive", resourceCulture);
            }
        }
        
        public static string Backup_GoogleDrive_Steps {
            get {
                return ResourceManager.GetString("Backup_GoogleDrive_Steps", resourceCulture);
            }
        }
        
        public static string How_are_you_today {
            get {
                return ResourceManager.GetString("How_are_you_today", resourceCulture);
            }
        }
        
        public static string Have_you_had_flow {
            get {
                return ResourceManager.GetString("Have_you_had_flow", resourceCulture);
            }
        }
        
        public static string Have_you_had_relation {
            get {
                return ResourceManager.GetString("Have_you_had_relation", resourceCulture);
            }
        }
        
        public static string Symptoms {
            get {
                return ResourceManager.GetString("Symptoms", resourceCulture);
            }
        }
        
        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        public static string FlowStatus_Low {
            get {
                return ResourceManager.GetString("FlowStatus_Low", resourceCulture);
            }
        }
        
        public static string FlowStatus_Moderate {
            get {
                return ResourceManager.GetString("FlowStatus_Moderate", resourceCulture);
            }
        }
        
        public static string FlowStatus_High {
            get {
                return ResourceManager.GetString("FlowStatus_High", resourceCulture);
            }
        }
        
        public static string MoodStatus_Happy_Willing {
            get {
                return ResourceManager.GetString("MoodStatus_Happy_Willing", resourceCulture);
            }
        }
        
        public static string MoodStatus_Sad {
            get {
                return ResourceManager.GetString("MoodStatus_Sad", resourceCulture);
            }
        }
        
        public static string MoodStatus_Libidinous {
            get {
                return ResourceManager.GetString("MoodStatus_Libidinous", resourceCulture);
            }
        }
        
        public static string MoodStatus_Forgotten {
            get {
                return ResourceManager.GetString("MoodStatus_Forgotten", resourceCulture);
            }
        }
        
        public static string MoodStatus_Stressed_Tense {
            get {
                return ResourceManager.GetString("MoodStatus_Stressed_Tense", resourceCulture);
            }
        }
        
        public static string MoodStatus_Exhausted_Sleepy {
            get {
                return ResourceManager.GetString("MoodStatus_Exhausted_Sleepy", resourceCulture);
            }
        }
        
        public static string ObservationsStatus_Headache {
            get {
                return ResourceManager.GetString("ObservationsStatus_Headache", resourceCulture);
            }
        }
        
        public static string ObservationsStatus_Irregular_Appetite {
            get {
                return ResourceManager.GetString("ObservationsStatus_Irregular_Appetite", resourceCulture);
            }
        }
        
        public static string ObservationsStatus_Sleepy {
            get {
                return ResourceManager.GetString("ObservationsStatus_Sleepy", resourceCulture);
            }
        }
        
        public static string ObservationsStatus_Acne {
            get {
                return ResourceManager.GetString("ObservationsStatus_Acne", resourceCulture);
            }
        }
        
        public static string ObservationsStatus_Weight_Gain {
            get {
                return ResourceManager.GetString("ObservationsStatus_Weight_Gain", resourceCulture);
            }
        }
        
        public static string ObservationsStatus_Breast_Tenderness {
            get {
                return ResourceManager.GetString("ObservationsStatus_Breast_Tenderness", resourceCulture);
            }
        }
        
        public static string ObservationsStatus_Cramps {
            get {
                return ResourceManager.GetString("ObservationsStatus_Cramps", resourceCulture);
            }
        }
        
        public static string ObservationsStatus_Nausea {
            get {
                return ResourceManager.GetString("ObservationsStatus_Nausea", resourceCulture);
            }
        }
        
        public static string ObservationsStatus_Constipation {
            get {
                return ResourceManager.GetString("ObservationsStatus_Constipation", resourceCulture);
            }
        }
        
        public static string SexText_No {
            get {
                return ResourceManager.GetString("SexText_No", resourceCulture);
            }
        }
        
        public static string SexText_Yes {
            get {
                return ResourceManager.GetString("SexText_Yes", resourceCulture);
            }
        }
        
        public static string See_Agenda_Report {
            get {
                return ResourceManager.GetString("See_Agenda_Report", resourceCulture);
            }
        }
        
        public static string Report_Empty {
            get {
                return ResourceManager.GetString("Report_Empty", resourceCulture);
            }
        }
        
        public static string Agenda_Report {
            get {
                return ResourceManager.GetString("Agenda_Report", resourceCulture);
            }
        }
        
        public static string Agenda_Year_Report {
            get {
                return ResourceManager.GetString("Agenda_Year_Report", resourceCulture);
            }
        }
        
        public static string Agenda_Year {
            get {
                return ResourceManager.GetString("Agenda_Year", resourceCulture);
            }
        }
        
        public static string Agenda_From {
            get {
                return ResourceManager.GetString("Agenda_From", resourceCulture);
            }
        }
        
        public static string Agenda_Days {
            get {
                return ResourceManager.GetString("Agenda_Days", resourceCulture);
            }
        }
        
        public static string Flow {
            get {
                return ResourceManager.GetString("Flow", resourceCulture);
            }
        }
        
        public static string Buy_Alert1 {
            get {
                return ResourceManager.GetString("Buy_Alert1", resourceCulture);
            }
        }
        
        public static string Buy_Alert2 {
            get {
                return ResourceManager.GetString("Buy_Alert2", resourceCulture);
            }
        }
        
        public static string Buy_Button_OK {
            get {
                return ResourceManager.GetString("Buy_Button_OK", resourceCulture);
            }
        }
        
        public static string Buy_Button_Later {
            get {
                return ResourceManager.GetString("Buy_Button_Later", resourceCulture);
            }
        }
        
        public static string Change_pill_to {
            get {
                return ResourceManager.GetString("Change_pill_to", resourceCulture);
            }
        }
        
        public static string Can_not_edit_last_days_pills {
            get {
                return ResourceManager.GetString("Can_not_edit_last_days_pills", resourceCulture);
            }
        }
        
        public static string Change_to_not_taken {
            get {
                return ResourceManager.GetString("Change_to_not_taken", resourceCulture);
            }
        }
        
        public static string Change_to_taken_correctly {
            get {
                return ResourceManager.GetString("Change_to_taken_correctly", resourceCulture);
            }
        }
        
        public static string Change_to_taken_late {
            get {
                return ResourceManager.GetString("Change_to_taken_late", resourceCulture);
            }
        }
        
        public static string You_had_taken_this_pill_at_N {
            get {
                return ResourceManager.GetString("You_had_taken_this_pill_at_N", resourceCulture);
            }
        }
        
        public static string This_pill_was_not_taken_yet {
            get {
                return ResourceManager.GetString("This_pill_was_not_taken_yet", resourceCulture);
            }
        }
    }
}
