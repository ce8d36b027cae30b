// Stand-in for the phone's screen and touch: prints the page on display (and any alert or action
// sheet) as numbered lines, one a visible element, and carries out the commands typed for it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Ralsarex.ZalviDex;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public static class Screen
    {
        static readonly List<Element> elements = new List<Element>();
        static readonly PropertyInfo isPlatformEnabled = typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        static Page shownPage;

        public static AlertArguments Alert { get; private set; }
        public static ActionSheetArguments ActionSheet { get; private set; }

        /// <summary>Prints what happens off the screen (sound, browser, notification, tracking).</summary>
        public static void Off(string text) => Console.WriteLine("  >> " + text);

        /// <summary>Forgets the screen of an app that is gone.</summary>
        public static void Reset()
        {
            Alert = null;
            ActionSheet = null;
            shownPage = null;
        }

        public static void Start()
        {
            // The Android platform shows a dialog for these messages; here the arguments are only
            // kept, and the next typed command answers them.
            MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Screen), "Xamarin.SendAlert", (page, args) => Alert = args);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Screen), "Xamarin.ShowActionSheet", (page, args) => ActionSheet = args);
        }

        /// <summary>
        /// The page on display: the top modal page, else the current page of the navigation.
        /// </summary>
        public static Page DisplayedPage
        {
            get
            {
                var root = Application.Current.MainPage;
                var modal = root.Navigation.ModalStack.LastOrDefault();
                if (modal != null)
                    return modal;
                return (root as NavigationPage)?.CurrentPage ?? root;
            }
        }

        /// <summary>
        /// Shows the page on display as a phone would: enables and lays it out, and sends
        /// Appearing and Disappearing as pages come and go.
        /// </summary>
        public static Page Show()
        {
            var page = DisplayedPage;
            Enable(Application.Current.MainPage);
            Enable(page);
            if (page != shownPage)
            {
                shownPage?.SendDisappearing();
                shownPage = page;
                page.SendAppearing();
            }
            if (page.Bounds.Width <= 0)
                page.Layout(new Rectangle(0, 0, 360, 640));
            else
                page.ForceLayout();
            return page;
        }

        static void Enable(Element element)
        {
            // On a real device the renderers set IsPlatformEnabled; with no renderers here it is
            // switched on by reflection for each visual element in the tree, since Xamarin.Forms
            // does not measure or lay out an element while it is false.
            if (element is VisualElement visual && !(bool)isPlatformEnabled.GetValue(visual))
                isPlatformEnabled.SetValue(visual, true);
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Enable(child);
        }

        public static string Render()
        {
            var page = Show();
            elements.Clear();
            var text = new StringBuilder();
            text.AppendLine("==== " + page.GetType().Name + " ====");
            Walk(page, text);
            if (Alert != null)
                text.AppendLine($"#### alerta: {Alert.Title} | {Alert.Message} | botões: {Alert.Accept} / {Alert.Cancel}");
            if (ActionSheet != null)
                text.AppendLine($"#### escolha: {ActionSheet.Title} | botões: {string.Join(" / ", ActionSheet.Buttons)} / {ActionSheet.Cancel}");
            return text.ToString();
        }

        static void Line(Element element, string text, StringBuilder output)
        {
            elements.Add(element);
            output.AppendLine($"{elements.Count,3}. {Icons(text)}");
        }

        static string Icons(string text) => Regex.Replace(text ?? "", "[\uE000-\uF8FF]", m => $"<f{(int)m.Value[0]:x}>");

        static void Walk(Element element, StringBuilder output)
        {
            if (element is VisualElement visual && (!visual.IsVisible || (visual.Opacity == 0 && visual.InputTransparent)))
                return;

            switch (element)
            {
                case Label label:
                    if (!string.IsNullOrEmpty(label.Text ?? label.FormattedText?.ToString()))
                        Line(label, label.Text ?? label.FormattedText.ToString(), output);
                    return;
                case Button button:
                    Line(button, "[" + (string.IsNullOrEmpty(button.Text) ? Source(button.ImageSource) : button.Text) + "]", output);
                    return;
                case ImageButton imageButton:
                    Line(imageButton, "[" + Source(imageButton.Source) + "]", output);
                    return;
                case Image image:
                    if (image.Source != null)
                        Line(image, "(" + Source(image.Source) + ")", output);
                    return;
                case Entry entry:
                    Line(entry, "entrada: " + entry.Text + "_", output);
                    return;
                case Picker picker:
                    Line(picker, $"lista: {(picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "-")} ({picker.Items.Count} opções: 0..{picker.Items.Count - 1})", output);
                    return;
                case Switch toggle:
                    Line(toggle, "chave: " + (toggle.IsToggled ? "ligada" : "desligada"), output);
                    return;
                case TimePicker timePicker:
                    Line(timePicker, "hora: " + timePicker.Time.ToString(@"hh\:mm"), output);
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        Line(indicator, "(carregando...)", output);
                    return;
                case WebView webView:
                    var html = (webView.Source as HtmlWebViewSource)?.Html ?? "";
                    foreach (var paragraph in Regex.Split(Regex.Replace(html, "<head>.*?</head>", "", RegexOptions.Singleline), "</(?:p|h\\d)>"))
                    {
                        var plain = Regex.Replace(Regex.Replace(paragraph, "<[^>]+>", ""), "\\s+", " ").Trim();
                        if (plain.Length > 0)
                            Line(webView, plain, output);
                    }
                    return;
                case ListView listView:
                    WalkList(listView, output);
                    return;
                case BoxView box:
                    if (box.GestureRecognizers.Any() && !box.InputTransparent)
                        Line(box, "(fundo escuro: toque para fechar)", output);
                    return;
                case Frame day when day.Parent?.Parent?.Parent is Ralsarex.ZalviDex.Controls.PillCalendar calendar:
                    // A day of the month calendar: its number, its icons, and * when it is marked.
                    var cell = (Grid)day.Content;
                    var icons = cell.Children.OfType<Image>().Where(i => i.IsVisible).Select(i => Source(i.Source));
                    var marked = cell.BackgroundColor == calendar.MarkedDayBackground && calendar.MarkedDayBackground != calendar.DayBackground ? " *" : "";
                    Line(day, "dia " + cell.Children.OfType<Label>().First().Text + marked + " " + string.Join(" ", icons), output);
                    return;
                case PillView pill:
                    var images = pill.Descendants().OfType<Image>().Where(i => i.IsVisible).Select(i => Source(i.Source));
                    Line(pill, "pílula " + ((pill.BindingContext as Ralsarex.ZalviDex.ViewModels.PillDayViewModel)?.PillDay.Date.ToString("dd/MM") ?? "") + " " + string.Join(" + ", images), output);
                    return;
                case BlisterCarousel carousel:
                    var views = ((IElementController)carousel.Content).LogicalChildren;
                    if (views.Count == 0)
                        return;
                    var index = Math.Clamp(carousel.SelectedIndex, 0, views.Count - 1);
                    Line(carousel, $"cartelas: {index + 1} de {views.Count} (swipe left/right)", output);
                    Walk(views[index], output);
                    return;
            }

            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, output);
        }

        static void WalkList(ListView listView, StringBuilder output)
        {
            if (listView.ItemsSource == null)
                return;
            foreach (var item in listView.ItemsSource)
            {
                var cell = listView.ItemTemplate?.CreateContent() as ViewCell;
                string text;
                if (cell != null)
                {
                    cell.BindingContext = item;
                    text = string.Join(" | ", new Element[] { cell.View }.Concat(cell.View.Descendants()).OfType<Label>().Where(l => l.IsVisible && ParentsVisible(l, cell.View) && !string.IsNullOrEmpty(l.Text)).Select(l => l.Text));
                }
                else
                {
                    text = item.ToString();
                }
                elements.Add(listView);
                output.AppendLine($"{elements.Count,3}. • {text}");
            }
        }

        static bool ParentsVisible(Element element, Element top)
        {
            for (var e = element; e != null && e != top.Parent; e = e.Parent)
                if (e is VisualElement v && !v.IsVisible)
                    return false;
            return true;
        }

        static string Source(ImageSource source)
        {
            if (source is FileImageSource file)
                return file.File;
            return source?.ToString() ?? "";
        }

        /// <summary>
        /// Carries out one command line; returns false on quit.
        /// </summary>
        public static bool Command(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line == "show")
                return true;
            if (line == "quit")
                return false;

            if (Alert != null)
            {
                var alert = Alert;
                Alert = null;
                // Any text other than the accept button's counts as cancel (false), where a real
                // dialog offers only its buttons to tap.
                alert.SetResult(string.Equals(line, alert.Accept, StringComparison.OrdinalIgnoreCase));
                return true;
            }
            if (ActionSheet != null)
            {
                var sheet = ActionSheet;
                ActionSheet = null;
                var choice = sheet.Buttons.FirstOrDefault(b => string.Equals(b, line, StringComparison.OrdinalIgnoreCase));
                // Text that matches no button and is not the destruction text picks the cancel
                // button, where a real action sheet offers only its listed choices.
                sheet.SetResult(choice ?? (string.Equals(line, sheet.Destruction, StringComparison.OrdinalIgnoreCase) ? sheet.Destruction : sheet.Cancel));
                return true;
            }

            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts[0] == "back")
            {
                Back();
                return true;
            }

            if (parts.Length < 2 || !int.TryParse(parts[1], out var number) || number < 1 || number > elements.Count)
            {
                Console.WriteLine("?? comando desconhecido: " + line);
                return true;
            }
            var element = elements[number - 1];
            var argument = parts.Length > 2 ? parts[2] : "";

            try
            {
                Act(parts[0], element, number, argument);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentOutOfRangeException)
            {
                Console.WriteLine("?? comando não serve para esse elemento: " + line);
            }
            return true;
        }

        static void Act(string command, Element element, int number, string argument)
        {
            switch (command)
            {
                case "tap":
                    Tap(element, number);
                    break;
                case "type":
                    ((Entry)element).Text = argument;
                    break;
                case "pick":
                    ((Picker)element).SelectedIndex = int.Parse(argument);
                    break;
                case "toggle":
                    ((Switch)element).IsToggled = !((Switch)element).IsToggled;
                    break;
                case "time":
                    ((TimePicker)element).Time = TimeSpan.ParseExact(argument, @"hh\:mm", CultureInfo.InvariantCulture);
                    break;
                case "swipe":
                    Swipe(element, argument == "left" ? SwipeDirection.Left : SwipeDirection.Right);
                    break;
                default:
                    Console.WriteLine("?? comando desconhecido: " + command);
                    break;
            }
        }

        static void Tap(Element element, int number)
        {
            switch (element)
            {
                case Button button:
                    button.SendClicked();
                    return;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    return;
                case ListView listView:
                    var row = elements.Take(number).Count(e => e == listView) - 1;
                    listView.NotifyRowTapped(0, row, null);
                    return;
            }

            for (var e = element; e != null; e = e.Parent)
            {
                var view = e as View;
                var tap = view?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    tap.SendTapped(view);
                    return;
                }
            }
            Console.WriteLine("?? nada para tocar ali");
        }

        static void Swipe(Element element, SwipeDirection direction)
        {
            for (var e = element; e != null; e = e.Parent)
            {
                if (e is BlisterCarousel carousel)
                {
                    var count = ((IElementController)carousel.Content).LogicalChildren.Count;
                    carousel.SelectedIndex = Math.Clamp(carousel.SelectedIndex + (direction == SwipeDirection.Left ? 1 : -1), 0, count - 1);
                    return;
                }
                var swipe = (e as View)?.GestureRecognizers.OfType<SwipeGestureRecognizer>().FirstOrDefault(s => s.Direction.HasFlag(direction));
                if (swipe != null)
                {
                    swipe.SendSwiped((View)e, direction);
                    return;
                }
            }
            Console.WriteLine("?? nada para deslizar ali");
        }

        /// <summary>The hardware back button.</summary>
        public static void Back()
        {
            var root = Application.Current.MainPage;
            // A modal page is popped without first getting SendBackButtonPressed, unlike
            // Xamarin.Forms on Android, which lets the top modal page handle the back button and
            // pops it only when the page does not.
            if (root.Navigation.ModalStack.Count > 0)
                root.Navigation.PopModalAsync();
            else
                root.SendBackButtonPressed();
        }
    }
}
