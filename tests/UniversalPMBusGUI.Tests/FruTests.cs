/*
 * Builds a 256-byte FRU EEPROM image by hand in the IPMI FRU layout: common header, internal use,
 * chassis, board and product areas, then a multirecord list. It checks FRU.Decode, Read and Write
 * on that image. Zero gives the byte that makes a sequence sum to 0 modulo 256 and supplies every
 * checksum. Area and Record build the variable parts, and Image places them and writes their
 * offsets into the header in 8-byte units. Decoded records are read from the static MR.Records
 * after each Decode, not from the FRU object.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xunit;
using MR = UniversalPMBusGUI.FRU.FRU.Areas.MultiRecord;

namespace UniversalPMBusGUI.Tests
{
    public class FruTests : CoreFixture
    {
        /// <summary>
        /// Example: the internal use bytes 01 01 0 0 0 0 0 sum to 2, so Zero gives 0xFE, the last
        /// byte of iu.
        /// </summary>
        static byte Zero(IEnumerable<byte> b) => (byte)-b.Sum(x => (int)x);

        // An info area: its fixed bytes, ASCII fields, the C1 end, padding to 8-byte units, checksum.
        static byte[] Area(byte[] head, params string[] fields)
        {
            var a = new List<byte>(head);
            foreach (string f in fields)
            {
                // 0xC0 marks 8-bit ASCII, and the low six bits hold the length, so a field may
                // have at most 63 characters.
                a.Add((byte)(0xC0 | f.Length));
                a.AddRange(Encoding.ASCII.GetBytes(f));
            }
            a.Add(0xC1);
            // Padded until one byte short of a multiple of 8, so that the checksum fills the last
            // unit.
            while (a.Count % 8 != 7)
                a.Add(0);
            // Written before the checksum is computed, so the checksum covers it. Example: the
            // chassis area is 3 + 6 + 6 + 1 = 16 bytes, padded to 23, so a[1] = 3 and the area is
            // 24 bytes.
            a[1] = (byte)((a.Count + 1) / 8);
            a.Add(Zero(a));
            return a.ToArray();
        }

        static byte[] Record(byte type, byte eol, params byte[] data)
        {
            // Type, then format (version 2, plus 0x80 from eol on the last record), data length
            // and data checksum. The header checksum over these four bytes is added next.
            var r = new List<byte> { type, (byte)(eol | 0x02), (byte)data.Length, Zero(data) };
            r.Add(Zero(r));
            return r.Concat(data).ToArray();
        }

        static byte[] Image(string chassisSerial)
        {
            byte[] iu = { 0x01, 0x01, 0, 0, 0, 0, 0, 0xFE };
            // Chassis type 0x11, which Decode must read as main_server_chassis.
            byte[] ch = Area(new byte[] { 0x01, 0, 0x11 }, "CH-PN", chassisSerial);
            // Board date 0x0C1A2B minutes, stored least significant first.
            byte[] bd = Area(new byte[] { 0x01, 0, 0x19, 0x2B, 0x1A, 0x0C }, "BMfr", "BName", "BSer", "BPart", "BFile");
            // The empty last field must decode as "Not Used".
            byte[] pr = Area(new byte[] { 0x01, 0, 0x19 }, "PMfr", "PName", "PPart", "PVer", "PSer", "PTag", "");
            // Power supply: 550 W, peak VA 600, inrush 30 A 5 ms, ranges, 47-63 Hz, 20 ms, flags 0x1F,
            // peak wattage 650 W with 1 s holdup, combined 5 V / 3.3 V 150 W, lower threshold 30 RPS.
            byte[] ps = Record(0x00, 0, 0x26, 0x02, 0x58, 0x02, 30, 5, 0x28, 0x23, 0xB0, 0x36, 0x50, 0x46, 0x20, 0x67,
                47, 63, 20, 0x1F, 0x8A, 0x12, 0x23, 150, 0, 30);
            // 0x81 holds the standby bit 0x80 and output number 1. 0x04B0 = 1200 is the nominal
            // voltage, and the last two bytes give 0xAFC8 = 45000.
            byte[] dco = Record(0x01, 0, 0x81, 0xB0, 0x04, 0x74, 0x04, 0xEC, 0x04, 120, 0, 0, 0, 0xC8, 0xAF);
            // eol 0x80 marks this as the last record. The closing bytes give Maximum Load 0x2710 =
            // 10000.
            byte[] dcl = Record(0x02, 0x80, 0x02, 0xB0, 0x04, 0x74, 0x04, 0xEC, 0x04, 120, 0, 0, 0, 0x10, 0x27);
            // Byte offsets of each area. Internal use follows the 8-byte header, so c = 16, b =
            // 40, p = 80 and m = 120, stored as 2, 5, 10 and 15.
            int c = 8 + iu.Length, b = c + ch.Length, p = b + bd.Length, m = p + pr.Length;
            var h = new List<byte> { 0x01, 1, (byte)(c / 8), (byte)(b / 8), (byte)(p / 8), (byte)(m / 8), 0 };
            h.Add(Zero(h));
            var img = h.Concat(iu).Concat(ch).Concat(bd).Concat(pr).Concat(ps).Concat(dco).Concat(dcl).ToList();
            // The rest of the 256 bytes is filled with 0xFF.
            img.AddRange(Enumerable.Repeat((byte)0xFF, 256 - img.Count));
            return img.ToArray();
        }

        [Fact]
        public void Decode_ReadsAreasStringChainAndRecords()
        {
            var fru = new FRU.FRU { Buffer = Image("CH-SN") };
            fru.Decode();

            Assert.Equal(1u, fru.InternalUse.Length.Data);
            Assert.Equal(FRU.FRU.Areas.ChassisInfo.type.main_server_chassis, (FRU.FRU.Areas.ChassisInfo.type)fru.ChassisInfo.ChassisType.Data);
            Assert.Equal(new[] { "CH-PN", "CH-SN" }, new[] { fru.ChassisInfo.PartNumber.Text, fru.ChassisInfo.SerialNumber.Text });
            var bd = fru.BoardInfo;
            // Bytes 2B 1A 0C, least significant first, read back as 0x0C1A2B.
            Assert.Equal(0x0C1A2Bu, bd.MfgDateTime.Data);
            Assert.Equal(new[] { "BMfr", "BName", "BSer", "BPart", "BFile" },
                new[] { bd.Manufacturer, bd.ProductName, bd.SerialNumber, bd.PartNumber, bd.FRUFileID }.Select(f => f.Text));
            var pr = fru.ProductInfo;
            Assert.Equal(new[] { "PMfr", "PName", "PPart", "PVer", "PSer", "PTag", "Not Used" },
                new[] { pr.Manufacturer, pr.ProductName, pr.PartNumber, pr.Version, pr.SerialNumber, pr.AssetTag, pr.FRUFileID }.Select(f => f.Text));

            Assert.Equal(3, MR.Records.Count);
            var ps = Assert.IsType<MR.PowerSupplyInfo>(MR.Records[0]);
            // Bit fields are masked but not shifted. 0x128A gives 650 W and holdup 0x1000, 0x23
            // gives 0x20 and 0x03, and flags 0x1F give 0x10 and 0x08.
            Assert.Equal(new uint[] { 550, 650, 0x1000, 0x20, 0x03, 150, 30, 0x10, 0x08 },
                new[] { ps.OverAllCapacity, ps.PeakCapacity, ps.HoldupTime, ps.Voltage1, ps.Voltage2, ps.TotalCombinedWattage,
                    ps.LowerThreshold, ps.PredictiveFailSignal, ps.HotSwapSupport }.Select(f => f.Data));
            var dco = Assert.IsType<MR.DCOutput>(MR.Records[1]);
            // The first data byte 0x81 splits into Standby 0x80 and OutputNumber 1.
            Assert.Equal(new uint[] { 0x80, 1, 1200, 45000 },
                new[] { dco.Standby, dco.OutputNumber, dco.NominalVoltage, dco.MaxCurrentDraw }.Select(f => f.Data));
            var dcl = Assert.IsType<MR.DCLoad>(MR.Records[2]);
            Assert.Equal(new uint[] { 2, 1200, 10000, 0x80 },
                new[] { dcl.OutputNumber, dcl.NominalVoltage, dcl.MaxLoad, dcl.EndOfList }.Select(f => f.Data));
        }

        [Fact]
        public void Decode_RecordEndingAtTheLastByte()
        {
            // An OEM record fills bytes 8 to 237, so the DC load record's Maximum Load is bytes 254 and 255.
            var h = new List<byte> { 0x01, 0, 0, 0, 0, 1, 0 };
            h.Add(Zero(h));
            byte[] dcl = Record(0x02, 0x80, 0x02, 0xB0, 0x04, 0x74, 0x04, 0xEC, 0x04, 120, 0, 0, 0, 0x34, 0x12);
            // The OEM record is 5 + 225 = 230 bytes (8 to 237) and the DC load record is 18 (238
            // to 255), so the buffer is exactly 256 bytes with no filler.
            var fru = new FRU.FRU { Buffer = h.Concat(Record(0xC0, 0, new byte[225])).Concat(dcl).ToArray() };
            fru.Decode();

            Assert.Equal(0x1234u, Assert.IsType<MR.DCLoad>(MR.Records[1]).MaxLoad.Data);
        }

        [Fact]
        public void ReadAndWrite_StandInEeprom()
        {
            byte[] image = Image("CH-SN");
            // The bus file's syntax: the register line, then "+" lines of 16 bytes.
            UseBus("A0 00\n" + string.Concat(Enumerable.Range(0, 16).Select(i =>
                "+ " + string.Join(" ", image.Skip(i * 16).Take(16).Select(x => x.ToString("X2"))) + "\n")));
            var fru = new FRU.FRU();
            // The read must bring back all 256 bytes given on the "+" lines.
            fru.Read(0xA0);
            Assert.Equal(image, fru.Buffer);

            byte[] written = Image("NEW-SN");
            fru.Buffer = written;
            fru.Write(0xA0);
            var back = new FRU.FRU();
            back.Read(0xA0);
            Assert.Equal(0, Communication.Error);
            Assert.Equal(written, back.Buffer);
            back.Decode();
            Assert.Equal("NEW-SN", back.ChassisInfo.SerialNumber.Text);
        }
    }
}
