/*
 * Backup format version; Invalid is the zero value, so an unset version reads as Invalid.
 */
namespace LorviVio.Enums;
internal enum BackupVersionEnum {
    Invalid,
    V1,
    V2
}
