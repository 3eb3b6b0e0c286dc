/*
 * Second-version action backup that adds no members, so its shape matches the first version.
 */
using LorviVio.Models.Backups.V1;

namespace LorviVio.Models.Backups.V2;


public class ActivationModelBackupV2 : ActivationModelBackupV1
{
    
}
