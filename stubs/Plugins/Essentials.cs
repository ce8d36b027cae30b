// Stand-in for the device APIs of Xamarin.Essentials that the app calls (the served package
// throws NotImplementedInReferenceAssembly for them on .NET): calendar-read permission, granted
// once requested, and network access read from the machine's network interfaces.
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown, Denied, Disabled, Granted, Restricted
    }

    public enum NetworkAccess
    {
        Unknown, None, Local, ConstrainedInternet, Internet
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
        }

        public class CalendarRead : BasePermission
        {
            internal static bool WasRequested;
        }

        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission
            => Task.FromResult(CalendarRead.WasRequested ? PermissionStatus.Granted : PermissionStatus.Unknown);

        public static bool ShouldShowRationale<T>() where T : BasePermission => !CalendarRead.WasRequested;

        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission
        {
            CalendarRead.WasRequested = true;
            return Task.FromResult(PermissionStatus.Granted);
        }
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess
        {
            get
            {
                var up = NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up).ToList();
                if (up.Any(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                    return NetworkAccess.Internet;
                return up.Any() ? NetworkAccess.Local : NetworkAccess.None;
            }
        }
    }
}
