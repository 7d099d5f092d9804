/*
 * Declares per-platform values: an App Center secret and a domain prefix.
 */
namespace Gartetro.Core.Interfaces
{
    public interface IPlatformConstants
    {
        string AppCenterSecret { get; }

        string DomainPrefix { get; }
    }
}
