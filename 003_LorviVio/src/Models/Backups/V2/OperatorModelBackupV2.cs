/*
 * Second-version device backup with no members beyond those of the first version.
 */
using LorviVio.Models.Backups.V1;

namespace LorviVio.Models.Backups.V2;

public class OperatorModelBackupV2 : OperatorModelBackupV1
{
    
}
