// Stands in for the firmware of a Smart operator (the device side of the app's protocol, LorviVio's
// Infrastructure/TransferProtocol and Services/ActivationService): it answers the app's writes and advertises its
// state. All numbers are little-endian, as the app's structs are marshalled.
// - Advert (manufacturer data, 20 bytes): advert type 0, product code, Dx type, operator status, serial number 1
//   and 2 (int32), notification flags 1 and 2 (int32).
// - Serial service (client-to-server writes, answered on server-to-client): a frame of address (uint32), length
//   (uint32) and payload. AuthMobilePhoneUser carries the phone number's digits packed in three uint32 words
//   (Lower, Mid, Upper as AppPhoneNumberStorageFw packs them) and is answered by one byte, 255 when the number is a
//   user. A read of BleRemoteUser is answered by that user's record (AppMobileUserRemote, 28 bytes, on an SDO4;
//   AppPhoneUserRemote, 8 bytes, otherwise); a read of the admin file by its users marked admin (see AdminFile);
//   other reads not at all.
// - Remote service (writes answered on server-to-client): a 4-byte security header (packet identifier at byte 2)
//   and a body. Authentication request (1: the phone number's words) -> response (2: result 1 OK / 2 failed, a new
//   session key); activation request (3: configuration version, trigger id, session key) -> response (4: the
//   configuration version and the ActivationResponseEnum value). A trigger whose bit the user's activation bitmask
//   lacks is refused (trigger not existent); an accepted activation moves the gate or door.
using System.Buffers.Binary;
using System.IO.Compression;
using System.Text;

namespace Shiny.BluetoothLE;

public record FirmwareUser(string PhoneNumber, ushort ActivationBitmask, byte Flags = 0, string? Name = null, bool Admin = false);

public class SimulatedFirmware : IPeripheralResponder
{
    const string SerialService = "57b53956-da15-4005-8a1f-fcacde09af51";
    const string ServerToClient = "57b5db3b-da15-4005-8a1f-fcacde09af51";
    const string ClientToServer = "57b5f92c-da15-4005-8a1f-fcacde09af51";
    const string RemoteService = "f3641400-00b0-4240-ba50-05ca45bf8abc";
    const uint AuthMobilePhoneUser = 134217742;
    const uint BleRemoteUser = 9444744;
    const uint AppPhoneAdminFile = 268442892, AppPhoneAdminFileVx = 268442733, AppMobileAdminFile = 268437427;
    const byte Sdo4Smart = 13, VxCore = 26;
    const byte AuthenticationRequest = 1, ActivationRequest = 3;
    const byte AuthenticationOk = 1, AuthenticationFailed = 2;
    const byte ActivationOk = 1, SessionKeyMismatch = 2, UserNotAuthenticated = 6, ConfigurationMismatch = 7, TriggerNotExistent = 14;
    /// <summary>The trigger ids by their bit in a user's activation bitmask on a Dx and on a Vx (on an SDO4 bit i is trigger i).</summary>
    static readonly short[] DxTriggers = [70, 1, 4, 16, 17, 25, 26, 27, 31, 32, 33, 34, 35, 37, 38, 39];
    static readonly short[] VxTriggers = [70, 1, 4, 16, 17, 31, 32, 33, 34, 35, 37, 38, 39];

    readonly object gate = new();
    readonly Random random = new();
    FirmwareUser? sessionUser;
    FirmwareUser? remoteUser;
    uint sessionKey;

    public byte ProductCode { get; init; }
    public byte DxType { get; init; }
    public int SerialNumber1 { get; init; }
    public int SerialNumber2 { get; init; }
    public byte ConfigurationVersion { get; init; }
    /// <summary>The operator status byte: AppGateStatusEnum on a gate, AppMobileDoorStatusEnum on an SDO4.</summary>
    public byte Status { get; set; }
    public int NotificationFlags1 { get; set; }
    public int NotificationFlags2 { get; set; }
    public List<FirmwareUser> Users { get; init; } = [];
    /// <summary>How long the device takes to answer a write.</summary>
    public TimeSpan ReplyDelay { get; set; }
    /// <summary>How long the gate or door takes to open or close.</summary>
    public TimeSpan TravelTime { get; } = TimeSpan.FromSeconds(2);

    bool IsSdo => ProductCode == Sdo4Smart;
    uint AdminFileAddress => IsSdo ? AppMobileAdminFile : ProductCode == VxCore ? AppPhoneAdminFileVx : AppPhoneAdminFile;
    (byte Open, byte Closed, byte Opening, byte Closing) States => IsSdo ? ((byte)1, (byte)3, (byte)2, (byte)4) : ((byte)0, (byte)1, (byte)4, (byte)5);

    public byte[] Advert()
    {
        var advert = new byte[20];
        advert[1] = ProductCode;
        advert[2] = DxType;
        advert[3] = Status;
        BinaryPrimitives.WriteInt32LittleEndian(advert.AsSpan(4), SerialNumber1);
        BinaryPrimitives.WriteInt32LittleEndian(advert.AsSpan(8), SerialNumber2);
        BinaryPrimitives.WriteInt32LittleEndian(advert.AsSpan(12), NotificationFlags1);
        BinaryPrimitives.WriteInt32LittleEndian(advert.AsSpan(16), NotificationFlags2);
        return advert;
    }

    /// <summary>Puts the current state into the peripheral's advertisement.</summary>
    public void Advertise(SimulatedPeripheral peripheral) =>
        peripheral.Advertisement = peripheral.Advertisement with { ManufacturerData = new ManufacturerData(0, Advert()) };

    public void OnWrite(SimulatedPeripheral peripheral, BleCharacteristicInfo characteristic, byte[] data)
    {
        byte[]? reply;
        lock (gate)
        {
            if (Same(characteristic.ServiceUuid, SerialService) && Same(characteristic.Uuid, ClientToServer))
                reply = OnSerialFrame(data);
            else if (Same(characteristic.ServiceUuid, RemoteService))
                reply = OnRemotePacket(peripheral, data);
            else
                reply = null;
        }
        if (reply != null && ReplyDelay > TimeSpan.Zero)
            Thread.Sleep(ReplyDelay);
        if (reply != null)
            peripheral.Notify(new BleCharacteristicInfo(SerialService, ServerToClient), reply);
    }

    byte[]? OnSerialFrame(byte[] frame)
    {
        if (frame.Length < 8) return null;
        var address = BinaryPrimitives.ReadUInt32LittleEndian(frame);
        var length = (int)BinaryPrimitives.ReadUInt32LittleEndian(frame.AsSpan(4));
        var payload = frame.AsSpan(8).ToArray();

        if (address == AuthMobilePhoneUser)
        {
            sessionUser = payload.Length >= 12 ? FindUser(payload) : null;
            return Frame(address, [sessionUser != null ? (byte)255 : (byte)0]);
        }
        if (sessionUser == null) return null;
        if (address == BleRemoteUser)
            return Frame(address, Fit(UserRecord(sessionUser), length));
        if (address == AdminFileAddress || (address == AdminFileAddress + 16 && !IsSdo))
            return Frame(address, Fit(AdminFile(header: address == AdminFileAddress && !IsSdo), length));
        return null;
    }

    byte[]? OnRemotePacket(SimulatedPeripheral peripheral, byte[] packet)
    {
        if (packet.Length < 4) return null;
        var body = packet.AsSpan(4);
        switch (packet[2])
        {
            case AuthenticationRequest when body.Length >= 12:
                remoteUser = FindUser(body.ToArray());
                sessionKey = remoteUser != null ? (uint)random.Next(1, int.MaxValue) : 0;
                var authentication = new byte[8];
                authentication[0] = remoteUser != null ? AuthenticationOk : AuthenticationFailed;
                BinaryPrimitives.WriteUInt32LittleEndian(authentication.AsSpan(4), sessionKey);
                return Packet(AuthenticationRequest + 1, authentication);
            case ActivationRequest when body.Length >= 8:
                var configurationVersion = body[0];
                var key = BinaryPrimitives.ReadUInt32LittleEndian(body[4..]);
                var response = remoteUser == null ? UserNotAuthenticated
                    : key != sessionKey ? SessionKeyMismatch
                    : configurationVersion != ConfigurationVersion ? ConfigurationMismatch
                    : !Allowed(remoteUser, BinaryPrimitives.ReadInt16LittleEndian(body[2..])) ? TriggerNotExistent
                    : ActivationOk;
                if (response == ActivationOk)
                    Move(peripheral);
                return Packet(ActivationRequest + 1, [ConfigurationVersion, response, 0, 0]);
            default:
                return Packet(0, []);
        }
    }

    bool Allowed(FirmwareUser user, short trigger)
    {
        var bit = IsSdo ? trigger : Array.IndexOf(ProductCode == VxCore ? VxTriggers : DxTriggers, trigger);
        return bit is >= 0 and < 16 && (user.ActivationBitmask & (1 << bit)) != 0;
    }

    /// <summary>A closed (or closing) gate opens, any other closes; the advert shows the movement, then the end state.</summary>
    void Move(SimulatedPeripheral peripheral)
    {
        var states = States;
        var opening = Status == states.Closed || Status == states.Closing;
        Status = opening ? states.Opening : states.Closing;
        Advertise(peripheral);
        var moving = Status;
        _ = Task.Delay(TravelTime).ContinueWith(_ =>
        {
            lock (gate)
            {
                if (Status != moving) return;
                Status = opening ? states.Open : states.Closed;
                Advertise(peripheral);
            }
        }, TaskScheduler.Default);
    }

    byte[] UserRecord(FirmwareUser user)
    {
        if (IsSdo)
        {
            var record = new byte[28];
            Encoding.ASCII.GetBytes(user.Name ?? "", 0, Math.Min((user.Name ?? "").Length, 12), record, 0);
            BinaryPrimitives.WriteUInt16LittleEndian(record.AsSpan(12), user.ActivationBitmask);
            record[14] = ConfigurationVersion;
            record[15] = user.Flags;
            var number = Digits(user.PhoneNumber);
            Encoding.ASCII.GetBytes(number, 0, Math.Min(number.Length, 12), record, 16);
            return record;
        }
        var phoneUser = new byte[8];
        BinaryPrimitives.WriteUInt16LittleEndian(phoneUser, user.ActivationBitmask);
        phoneUser[4] = ConfigurationVersion;
        BinaryPrimitives.WriteUInt16LittleEndian(phoneUser.AsSpan(6), user.Flags);
        return phoneUser;
    }

    /// <summary>
    /// The admin file: ten slots holding the users marked admin (flags 1 marks a used slot, then the phone number's
    /// words, its digits packed to their end as AppPhoneNumberStorageFw packs them). On a Dx or Vx the slots are
    /// AppPhoneAdmin (520 bytes: flags, padding, number, last connected 18, name 101, ...), deflated and read after a
    /// 16-byte header whose third word is the deflated size (the header at the file's address, the data 16 further);
    /// on an SDO4 they are AppMobileAdmin (48 bytes: flags, padding, number, name 32), read as they are.
    /// </summary>
    byte[] AdminFile(bool header)
    {
        var size = IsSdo ? 48 : 520;
        var file = new byte[10 * size];
        var slot = 0;
        foreach (var admin in Users.Where(u => u.Admin).Take(10))
        {
            var entry = file.AsSpan(slot++ * size, size);
            entry[0] = 1;
            var digits = Digits(admin.PhoneNumber).PadLeft(24, '0')[^24..];
            for (var i = 0; i < 24; i++)
                entry[4 + i / 2] |= (byte)((digits[i] - '0') << (i % 2 * 4));
            var name = Encoding.ASCII.GetBytes(admin.Name ?? "");
            name.AsSpan(0, Math.Min(name.Length, IsSdo ? 31 : 100)).CopyTo(entry[(IsSdo ? 16 : 34)..]);
        }
        if (IsSdo)
            return file;
        var deflated = new MemoryStream();
        using (var deflate = new DeflateStream(deflated, CompressionLevel.Optimal))
            deflate.Write(file);
        if (!header)
            return deflated.ToArray();
        var headerInfo = new byte[16];
        BinaryPrimitives.WriteUInt32LittleEndian(headerInfo.AsSpan(8), (uint)deflated.ToArray().Length);
        return headerInfo;
    }

    FirmwareUser? FindUser(byte[] words)
    {
        var number = Unpack(BinaryPrimitives.ReadUInt32LittleEndian(words), BinaryPrimitives.ReadUInt32LittleEndian(words.AsSpan(4)),
            BinaryPrimitives.ReadUInt32LittleEndian(words.AsSpan(8)));
        return number.Length == 0 ? null : Users.FirstOrDefault(u => Digits(u.PhoneNumber) == number);
    }

    /// <summary>The digits of the three words, four bits each from the low nibble up, Lower then Mid then Upper, leading zeros dropped.</summary>
    static string Unpack(uint lower, uint mid, uint upper)
    {
        var digits = new StringBuilder();
        foreach (var word in new[] { lower, mid, upper })
            for (var i = 0; i < 32; i += 4)
            {
                var digit = (word >> i) & 0xF;
                if (digits.Length > 0 || digit > 0) digits.Append((char)('0' + digit));
            }
        return digits.ToString();
    }

    static string Digits(string number) => new(number.Where(char.IsDigit).ToArray());

    static byte[] Fit(byte[] data, int length)
    {
        var fitted = new byte[length];
        Array.Copy(data, fitted, Math.Min(data.Length, length));
        return fitted;
    }

    static byte[] Frame(uint address, byte[] payload)
    {
        var frame = new byte[8 + payload.Length];
        BinaryPrimitives.WriteUInt32LittleEndian(frame, address);
        BinaryPrimitives.WriteUInt32LittleEndian(frame.AsSpan(4), (uint)payload.Length);
        payload.CopyTo(frame, 8);
        return frame;
    }

    static byte[] Packet(int identifier, byte[] body) => [0, 0, (byte)identifier, 0, .. body];

    static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
}
