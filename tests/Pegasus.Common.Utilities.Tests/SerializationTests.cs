/*
 * Round-trips values, dictionaries and a measured spectrum through the serialization extensions,
 * and checks the spectrum accessors for the collect status. MeasuredSpectrum builds the shared
 * fixture: two three-point axes plus collect-status, collect and bench parameter objects. These
 * objects are added to the list from AsParamObjManagerList, where the accessors and
 * GetParamObjectByName find them by type.
 */
using System;
using System.Collections.Generic;
using DataVectorInterfaces;
using SpectrumFileFormat;
using UVBenchParameters;
using UVCollectParameters;
using Xunit;

namespace Pegasus.Common.Utilities.Tests
{
    public class SerializationTests
    {
        private static UVSpectrum MeasuredSpectrum()
        {
            var spectrum = new UVSpectrum { Title = "Sample 1", Time = new DateTime(2026, 12, 10, 8, 30, 0, DateTimeKind.Utc) };
            spectrum.GetAxisByIndex(0).SetData(new[] { 230.0, 260.0, 280.0 });
            spectrum.GetAxisByIndex(1).SetData(new[] { 0.5, 1.25, 0.75 });

            var status = new UVCollectStatus();
            status.SetByName("ActualPathlength1", 10.0);
            status.SetByName("ActualPathlength2", 1.0);
            status.SetByName("BaselineValue1", 0.02);
            status.SetByName("BaselineWL1", 340.0);
            status.SetByName("SamplingDeviceName", "10 mm Cuvette");
            // UVCollectStatus has no property for EffectivePathlength, so it exists only as a
            // named value; 9.5 differs from both pathlengths, so a wrong lookup would show.
            status.SetByName("EffectivePathlength", 9.5);
            var collect = new UVCollect();
            // Stored as an int, and SpectrumComesBackFromItsString expects an int 3 back, so the
            // round trip must keep each value's type.
            collect.SetByName("Cycles", 3);
            var bench = new UVBenchBase();
            bench.SetByName("LampMode", "Flash");
            foreach (var paramObject in new object[] { status, collect, bench })
                SerializationExtension.AsParamObjManagerList(spectrum).Add(paramObject);
            return spectrum;
        }

        [Fact]
        public void ValuesAndDictionariesGoToBytesAndBack()
        {
            Assert.Equal(new[] { 1.5, 2.5 }, new[] { 1.5, 2.5 }.SerializeToBytes().DeserializeFromBytes<double[]>());

            var dictionary = new Dictionary<string, object> { ["Title"] = "Sample 1", ["Cycles"] = "3" };
            Assert.Equal(dictionary, dictionary.SerializeDictionaryToBytes().DeserializeDictionaryFromBytes());
            // A null byte array must give null rather than throw.
            Assert.Null(((byte[]) null).DeserializeDictionaryFromBytes());
        }

        [Fact]
        public void DeserializeUVQuantParamObjectReadsTheFirstParamElement()
        {
            // The Type attribute makes Factor come back as the double 50.0, not as the text "50".
            var quant = "<QUANT><PARAM><Factor Type=\"System.Double\">50</Factor><Unit Type=\"System.String\">ng/uL</Unit></PARAM></QUANT>"
                .DeserializeUVQuantParamObject();

            Assert.Equal(50.0, quant.GetByName("Factor"));
            Assert.Equal("ng/uL", quant.GetByName("Unit"));
        }

        [Fact]
        public void SpectrumComesBackFromItsString()
        {
            // The cast requires DeserializeDVFromString to rebuild a UVSpectrum, not some other
            // IDataVector.
            var spectrum = (UVSpectrum) MeasuredSpectrum().SerializeDVToString().DeserializeDVFromString();

            spectrum.GetAxisByIndex(0).GetData(out var x);
            spectrum.GetAxisByIndex(1).GetData(out var y);
            Assert.Equal(new[] { 230.0, 260.0, 280.0 }, x);
            Assert.Equal(new[] { 0.5, 1.25, 0.75 }, y);
            Assert.Equal("Sample 1", spectrum.Title);
            Assert.Equal(new DateTime(2026, 12, 10, 8, 30, 0, DateTimeKind.Utc), spectrum.Time);
            Assert.Equal(9.5, spectrum.GetEffectivePathlength());
            // Lookup is by full type name, as GetParamObjectByName compares against
            // GetType().FullName.
            Assert.Equal(3, ((UVCollect) spectrum.GetParamObjectByName("UVCollectParameters.UVCollect")).GetByName("Cycles"));
            Assert.Equal("Flash", ((UVBenchBase) spectrum.GetParamObjectByName("UVBenchParameters.UVBenchBase")).GetByName("LampMode"));
        }

        [Fact]
        public void DataVectorExtensionsReadTheCollectStatus()
        {
            IDataVector spectrum = MeasuredSpectrum();

            // Cuvette pathlength reads ActualPathlength1 (10.0) and pedestal pathlength reads
            // ActualPathlength2 (1.0). GetBaseLineValue reads BaselineValue1 (0.02), and
            // GetBaseline reads BaselineWL1 (340.0).
            Assert.Equal(10.0, spectrum.GetCuvettePathlength());
            Assert.Equal(1.0, spectrum.GetPedestalPathlength());
            Assert.Equal(0.02, spectrum.GetBaseLineValue());
            // True for the sampling device named "10 mm Cuvette".
            Assert.True(spectrum.GetUseCuvette());
            Assert.Equal(9.5, spectrum.GetEffectivePathlength());
            Assert.Equal(340.0, spectrum.GetBaseline());
        }

        [Fact]
        public void DataVectorExtensionsWithoutCollectStatusGiveTheirDefaults()
        {
            IDataVector spectrum = new UVSpectrum();

            Assert.Equal(0, spectrum.GetCuvettePathlength());
            Assert.Equal(0, spectrum.GetPedestalPathlength());
            Assert.Equal(0, spectrum.GetBaseLineValue());
            Assert.False(spectrum.GetUseCuvette());
            // Without a status object, the effective pathlength alone defaults to -1; the other
            // accessors give 0 or false.
            Assert.Equal(-1, spectrum.GetEffectivePathlength());
            Assert.Equal(0, spectrum.GetBaseline());
        }
    }
}
