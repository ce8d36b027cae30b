/*
 * Base for alarm services that stores alarm settings in a key-value store; a subclass must assign
 * keyValueStorageService before any property is read or written.
 */
using Xamarin.Forms;

namespace Ralsarex.ZalviDex.Services
{
    public class AlarmServiceBase
    {

        protected IKeyValueStorage keyValueStorageService;

        public bool AlarmIsOn
        {
            // The alarm counts as on until the value false is stored.
            get { return keyValueStorageService.GetBool("ALARM_IS_ON", true); }
            set { keyValueStorageService.SetBool("ALARM_IS_ON", value); }
        }

        public int AlarmRepeatMinutes
        {
            // Repeats every 60 minutes when nothing is stored.
            get { return keyValueStorageService.GetInt("ALARM_REPEAT_MINUTES", 60); }
            set { keyValueStorageService.SetInt("ALARM_REPEAT_MINUTES", value); }
        }

        public string AlarmSoundFileName
        {
            get { return keyValueStorageService.GetString("ALARM_SOUND_NAME", "alarm"); }
            set { keyValueStorageService.SetString("ALARM_SOUND_NAME", value); }
        }
    }
}
