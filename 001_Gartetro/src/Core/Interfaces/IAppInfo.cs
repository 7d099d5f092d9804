/*
 * Declares read-only app details (version, build, identifier) and device details (OS version,
 * name, model, manufacturer) for platform code to supply.
 */
using System;

namespace Gartetro.Core.Interfaces
{
    public interface IAppInfo
    {
        string AppVersion { get; }

        string AppBuild { get; }

        string AppIdentifier { get; }

        Version OsVersion { get; }

        string DeviceName { get; }

        string DeviceModel { get; }

        string DeviceManufacturer { get; }
    }
}
