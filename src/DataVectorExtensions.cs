/*
 * Reads collection metadata from a data vector. Most methods look up the parameter object named
 * UVCollectParameters.UVCollectStatus through the vector's IParamObjectList interface and return
 * one of its fields. They fall back to a neutral value when the vector lacks that interface or
 * that object. GetBaseline instead scans a UVSpectrum's sub-components.
 */
using System;
using DataVectorInterfaces;
using QuantFileFormat;
using SpectrumFileFormat;
using UVCollectParameters;

namespace Pegasus.Common.Utilities
{
    public static class DataVectorExtensions
    {
        public static double GetCuvettePathlength(this IDataVector dataVector)
        {
            var paramManager = dataVector as IParamObjectList;
            if (paramManager != null)
            {
                var uvCollectStatus = paramManager.GetParamObjectByName("UVCollectParameters.UVCollectStatus") as UVCollectStatus;
                if (uvCollectStatus != null)
                {
                    return uvCollectStatus.ActualPathlength1;
                }
            }

            // Zero is also the result when the vector has no list interface or no status object.
            return 0;
        }

        public static double GetPedestalPathlength(this IDataVector dataVector)
        {
            var paramManager = dataVector as IParamObjectList;
            if (paramManager != null)
            {
                var uvCollectStatus = paramManager.GetParamObjectByName("UVCollectParameters.UVCollectStatus") as UVCollectStatus;
                if (uvCollectStatus != null)
                {
                    return uvCollectStatus.ActualPathlength2;
                }
            }

            return 0;
        }

        public static double GetBaseLineValue(this IDataVector dataVector)
        {
            var paramManager = dataVector as IParamObjectList;
            if (paramManager != null)
            {
                var uvCollectStatus = paramManager.GetParamObjectByName("UVCollectParameters.UVCollectStatus") as UVCollectStatus;
                if (uvCollectStatus != null)
                {
                    return uvCollectStatus.BaselineValue1;
                }
            }

            return 0;
        }

        public static bool GetUseCuvette(this IDataVector dataVector)
        {
            var useCuvette = false;

            var paramManager = dataVector as IParamObjectList;
            if (paramManager != null)
            {
                var uvCollectStatus = paramManager.GetParamObjectByName("UVCollectParameters.UVCollectStatus") as UVCollectStatus;
                if (uvCollectStatus != null)
                {
                    var cuvetteMark = "Cuvette";
                    // Case-sensitive substring test: a device name such as "Cuvette Holder" gives
                    // true, while "cuvette" gives false.
                    useCuvette = uvCollectStatus.SamplingDeviceName.Contains(cuvetteMark);
                }
            }

            return useCuvette;
        }

        public static double GetEffectivePathlength(this IDataVector dataVector)
        {
            // -1 marks "not available", which keeps it apart from a stored zero. It is returned
            // when the interface, the status object or a double-typed EffectivePathlength value is
            // missing.
            var specPath = -1.0;

            var manager = dataVector as IParamObjectList;
            if (manager == null)
            {
                return specPath;
            }

            var status = manager.GetParamObjectByName("UVCollectParameters.UVCollectStatus") as UVCollectStatus;
            if (status == null)
            {
                return specPath;
            }

            // Read by property name, so the value counts only if it is boxed as a double; an int
            // or string value leaves the -1 default.
            var effectivePathlength = status.GetByName("EffectivePathlength");
            if (effectivePathlength is double len)
            {
                specPath = len;
            }

            return specPath;
        }

        public static double GetBaseline(this IDataVector dv)
        {
            // Unlike GetBaseLineValue, this requires a UVSpectrum. It returns BaselineWL1 of the
            // first UVCollectStatus among the sub-components, or 0 when there is none.
            var uvs = dv as UVSpectrum;
            if (uvs != null)
            {
                foreach (var iReportable in uvs.SubComponents)
                {
                    var status = iReportable as UVCollectStatus;
                    if (status != null)
                    {
                        return status.BaselineWL1;
                    }
                }
            }
            return 0;
        }
    }
}
