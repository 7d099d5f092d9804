/*
 * Declares a single check of whether the device is secured, for platform code to implement.
 */
namespace Gartetro.Core.Interfaces
{
    public interface ILocalAuthenticationService
    {
        bool IsDeviceSecure();
    }
}
