/*
 * Enum of edit modes: editing disabled, normal editing, or pause editing.
 */
using Xamarin.Forms;
using Ralsarex.ZalviDex.Data;
using Ralsarex.ZalviDex.Services;
using Xamarin.Essentials;
using Ralsarex.ZalviDex.Controls;

namespace Ralsarex.ZalviDex.ViewModels
{
    public enum PillEditModes
    {
        DISABLED, EDIT, PAUSE_EDIT
    }
}
