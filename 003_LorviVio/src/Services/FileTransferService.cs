/*
 * Reads the admin table stored on an operator device over a TransferService session and turns each
 * filled entry into an AdminModel. GetAdmins picks a read path by ProductType. The DX and Vx
 * families read a 16-byte header and then compressed data, which is decompressed to 10 entries of
 * 520 bytes. SDO4Smart reads 10 raw 48-byte entries. Every read stops operator scanning, connects
 * as the current user, and reconnects scanning when it finishes. Both parsers stop at the first
 * entry whose flags are 0.
 */
using DranoNoRemote.Utilities;
using LorviVio.Enums;
using LorviVio.Firmware.Enums;
using LorviVio.Firmware.Structures;
using LorviVio.Infrastructure.TransferProtocolTypes;
using LorviVio.Interfaces;
using LorviVio.Mappers;
using LorviVio.Models;
using LorviVio.Utilities;

namespace LorviVio.Services;

/// <summary>
/// Service for reading files from operators over a TransferService session.
/// </summary>
internal class FileTransferService(
    ITransferService transferService,
    IUserRegistrationService userRegistrationService,
    ILoggerService loggerService) : IFileTransferService
{
    // Constants for file structure
    private const int DxAdminFileEntryCount = 10;
    /// <summary>
    /// One DX admin entry is 520 bytes, so the decompressed DX file is expected to be 10 * 520 =
    /// 5200 bytes.
    /// </summary>
    private const int DxAdminFileEntrySize = 520;
    private const int SdoAdminFileEntryCount = 10;
    /// <summary>
    /// One SDO admin entry is 48 bytes, so an SDO read asks for 10 * 48 = 480 bytes.
    /// </summary>
    private const int SdoAdminFileEntrySize = 48;
    /// <summary>
    /// This is the size of SYSFILE_HEADER_INFO (three uints and four bytes). It is also the offset
    /// added to the file address to reach the data.
    /// </summary>
    private const int DxHeaderSize = 16;

    /// <summary>
    /// Any exception from the read paths, including those that GetAdminsDx logs and rethrows, ends
    /// here as an empty list. An unlisted product type gets an empty list too.
    /// </summary>
    public async Task<List<AdminModel>> GetAdmins(OperatorModel operatorModel)
    {
        try
        {
            switch (operatorModel.ProductType)
            {
                case ProductsEnum.D5Smart:
                case ProductsEnum.D10Smart:
                case ProductsEnum.D3Smart:
                case ProductsEnum.D5SmartV2:
                case ProductsEnum.D10TurboSmart:
                case ProductsEnum.UnknownDx:
                case ProductsEnum.D20Smart:
                case ProductsEnum.D5EvoSmart:
                    // Both DX-style families share one parser and differ only in the logical
                    // address of the admin file.
                    return await GetAdminsDx(operatorModel, LogicalAddressesEnum.AppPhoneAdminFile);
                case ProductsEnum.VSeries:
                case ProductsEnum.Vantage:
                case ProductsEnum.VertX:
                case ProductsEnum.Vector:
                case ProductsEnum.UnknownVx:
                    return await GetAdminsDx(operatorModel, LogicalAddressesEnum.AppPhoneAdminFileVx);
                case ProductsEnum.SDO4Smart:
                    return await GetAdminsSdo(operatorModel);
                default:
                    return [];
            }
        }
        catch (Exception)
        {
            return [];
        }
    }

    private async Task<List<AdminModel>> GetAdminsDx(OperatorModel operatorModel, LogicalAddressesEnum logicalAddress)
    {
        try
        {
            // A null result here can mean either of two things: the connection failed, or the
            // decompressed length did not match 5200 bytes.
            var fileData = await ReadFileDx(operatorModel, logicalAddress, DxAdminFileEntryCount * DxAdminFileEntrySize);
            if (fileData == null)
            {
                return [];
            }
            var admins = new List<AdminModel>();

            for (int i = 0; i < DxAdminFileEntryCount; i++)
            {
                var entryBytes = new byte[DxAdminFileEntrySize];
                Array.Copy(fileData, i * DxAdminFileEntrySize, entryBytes, 0, DxAdminFileEntrySize);
                var admin = ByteArrayToObjectConverter.ByteArrayToObject<AppPhoneAdmin>(entryBytes);
                // An entry with flags 0 marks the end of the used part of the table. Entries after
                // it are never parsed, even if they hold data.
                if (admin.flags == 0)
                {
                    break;
                }
                var adminModel = AdminMapper.MapFromDxFw(admin);
                admins.Add(adminModel);
            }
            return admins;
        }
        catch (Exception e)
        {
            loggerService.LogException(e.Message, e);
            throw;
        }
    }

    private async Task<List<AdminModel>> GetAdminsSdo(OperatorModel operatorModel)
    {
        var fileSizeBytes = SdoAdminFileEntryCount * SdoAdminFileEntrySize;
        // There is no decompression on this path. The raw bytes are sliced directly, and a buffer
        // shorter than 480 bytes would make Array.Copy throw.
        var fileData = await ReadFileSdo(operatorModel, LogicalAddressesEnum.AppMobileAdminFile, fileSizeBytes);
        if (fileData == null)
        {
            return [];
        }
        var admins = new List<AdminModel>();
        for (int i = 0; i < SdoAdminFileEntryCount; i++)
        {
            var entryBytes = new byte[SdoAdminFileEntrySize];
            Array.Copy(fileData, i * SdoAdminFileEntrySize, entryBytes, 0, SdoAdminFileEntrySize);
            var admin = ByteArrayToObjectConverter.ByteArrayToObject<AppMobileAdmin>(entryBytes);
            if (admin.flags == 0)
            {
                break;
            }
            var adminModel = AdminMapper.MapFromSdoFw(admin);
            admins.Add(adminModel);
        }
        return admins;
    }

    private async Task<byte[]?> ReadFileDx(OperatorModel operatorModel, LogicalAddressesEnum fileLogicalAddress, int expectedFileSize)
    {
        try
        {
            transferService.StopScanningForOperators();
            // Waits one second between stopping the scan and connecting.
            await Task.Delay(1000);
            var currentUser = await userRegistrationService.GetUserAsync();
            var deviceAdditionalNameToCompareOnSdoProducts = currentUser.Number;


            // The current user's Number is passed to Connect along with the operator. Any result
            // other than CONNECT_SUCCESS is treated as failure.
            var result = await transferService.Connect(deviceAdditionalNameToCompareOnSdoProducts, operatorModel);
            if (result.ConnectionEvent != CONNECTION_EVENT.CONNECT_SUCCESS)
            {
                // Scanning is restarted on this early exit. Later steps disconnect and restart
                // scanning in the finally block, even when they throw.
                transferService.StartScanningForOperators();
                return null;
            }

            try
            {
                // Read header
                var headerInfo = ByteArrayToObjectConverter.ByteArrayToObject<SYSFILE_HEADER_INFO>(
                    (await transferService.ReadFile(
                        fileLogicalAddress,
                        DxHeaderSize)).data);

                // Read data
                var file = await transferService.ReadFile(
                    (LogicalAddressesEnum)((int)fileLogicalAddress + DxHeaderSize),
                    (int)headerInfo.fileSize);

                // The header's fileSize is the compressed length. expectedFileSize is the length
                // the decompressed data must reach.
                var fileData = DecompressFile(file.data, expectedFileSize);
                return fileData;
            }
            finally
            {
                // Disconnecting before restarting the scan keeps the device released even when a
                // read throws.
                transferService.Disconnect();

                transferService.StartScanningForOperators();
            }
        }
        catch (Exception e)
        {
            loggerService.LogException(e.Message, e);
            throw;
        }
    }

    private async Task<byte[]?> ReadFileSdo(OperatorModel operatorModel, LogicalAddressesEnum fileLogicalAddress, int expectedFileSize)
    {
        // Same connect sequence as ReadFileDx, but without the try/catch. An exception is not
        // logged here and goes straight up to GetAdmins.
        transferService.StopScanningForOperators();
        await Task.Delay(1000);
        var currentUser = await userRegistrationService.GetUserAsync();
        var deviceAdditionalNameToCompareOnSdoProducts = currentUser.Number;

        var result = await transferService.Connect(deviceAdditionalNameToCompareOnSdoProducts, operatorModel);
        if (result.ConnectionEvent != CONNECTION_EVENT.CONNECT_SUCCESS)
        {
            transferService.StartScanningForOperators();
            return null;
        }

        try
        {
            // Read data
            var file = await transferService.ReadFile(
                fileLogicalAddress,
                expectedFileSize);
            // The bytes are returned as ReadFile delivered them, with no length check against
            // expectedFileSize.
            return file.data;
        }
        finally
        {
            transferService.Disconnect();

            transferService.StartScanningForOperators();
        }
    }

    /// <summary>
    /// Uses the platform-specific native decompressor: the Android one on Android and the iOS one
    /// everywhere else. Success is accepted only when the returned length equals the expected size
    /// exactly. For example, 5200 returned for 5200 expected gives the buffer, and 5100 gives null.
    /// </summary>
    private static byte[]? DecompressFile(byte[] compressedFile, int expectedDecompressedFileLength)
    {
        try
        {
            var decompressedFile = new byte[expectedDecompressedFileLength];

            uint result;
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                result = emCompressAndroid.DeCompress(
                    compressedFile,
                    (uint)compressedFile.Length,
                    decompressedFile,
                    (uint)expectedDecompressedFileLength);
            }
            else
            {
                result = emCompressiOS.DeCompress(
                    compressedFile,
                    (uint)compressedFile.Length,
                    decompressedFile,
                    (uint)expectedDecompressedFileLength);
            }

            return result == expectedDecompressedFileLength
                ? decompressedFile
                : null;
        }
        catch (Exception)
        {
            return compressedFile;
        }
    }
}
/// <summary>
/// The field sizes add up to the 16 bytes that ReadFileDx reads and converts with
/// ByteArrayToObject, so the field order and widths must match the device header.
/// </summary>
public struct SYSFILE_HEADER_INFO
{
    public uint crc32File { get; set; }
    public uint crc32Data {  get; set; }
    /// <summary>
    /// Used as the number of compressed bytes to read after the header.
    /// </summary>
    public uint fileSize { get; set; }

    public byte flags { get; set; }
    public byte transferState {get; set; }
    public byte pad01 { get; set; }
    public byte pad02 { get; set; }
};
