/*
 * Contract for fetching a license or a validation result, each keyed by registration key, machine
 * ID, machine name and product names.
 */
using Minerex.West.Welvolia.Communication;

namespace Minerex.West.Drafting.ServiceIntegration.Interfaces
{
    public interface IServiceManager
    {
        ResponseLicense GetLicense (string registrationKey, string machineID, string machineName, string productNames);
        ResponseValidation GetValidation (string registrationKey, string machineID, string machineName, string productNames);
    }
}
