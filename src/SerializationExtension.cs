/*
 * Converts objects and spectra to and from text. The general helpers wrap NServiceKit's
 * TypeSerializer and use UTF-8 for byte forms. SerializeDVToString flattens a data vector into a
 * dictionary keyed by SerializationKeys values, holding its axes, data arrays, title, time and the
 * text of its collect-status, collect and bench parameter objects. DeserializeDVFromString
 * rebuilds a UVSpectrum from that dictionary and recreates the parameter objects through
 * DeSerializeParamObject and MakeParamObjectForKey.
 */
using DataVectorInterfaces;
using DataVectorOperations;
using ParamObj;
using QuantFileFormat;
using SpectrumFileFormat;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using UVBenchParameters;
using UVCollectParameters;
using TypeSerializer = NServiceKit.Text.TypeSerializer;

namespace Pegasus.Common.Utilities
{
    public static class SerializationExtension
    {
        #region general serialization

        public static T DeserializeFromBytes<T>(this byte[] values)
        {
            // A null array gives default(T), such as null for reference types, without calling the
            // serializer.
            if (values == null)
                return default(T);

            return System.Text.Encoding.UTF8.GetString(values).DeserializeFromString<T>();
        }

        public static byte[] SerializeToBytes<T>(this T type)
        {
            var text = TypeSerializer.SerializeToString(type);
            return Encoding.UTF8.GetBytes(text);
        }

        public static T DeserializeFromString<T>(this string text)
        {
            return TypeSerializer.DeserializeFromString<T>(text);
        }

        public static string SerializeToString<T>(this T type)
        {
            return TypeSerializer.SerializeToString(type);
        }

        public static Dictionary<string, object> DeserializeDictionaryFromBytes(this byte[] values)
        {
            return DeserializeFromBytes<Dictionary<string, object>>(values);
        }

        public static byte[] SerializeDictionaryToBytes(this Dictionary<string, object> dictionary)
        {
            return SerializeToBytes(dictionary);
        }
        #endregion

        public static UVQuantParamObject DeserializeUVQuantParamObject(this string po)
        {
            // The key makes MakeParamObjectForKey create a UVQuantParamObject, which the as-cast
            // then returns as that type.
            var obj = DeSerializeParamObject(po, (int) SerializationKeys.UVQUANTPARAMS);
            return obj as UVQuantParamObject;
        }

        public static ParamObject DeSerializeParamObject(this string results,
            int ParamObjectKeyAsInt)
        {
            var ParamObjectKey = (SerializationKeys) ParamObjectKeyAsInt;
            // A null XmlResolver keeps LoadXml from resolving external resources such as DTDs.
            var resDocument = new XmlDocument { XmlResolver = null };

            resDocument.LoadXml(results);

            var xmlObjNodeList =
                resDocument.GetElementsByTagName("PARAM");

            // Keys other than the four parameter-object kinds give null here.
            var po = MakeParamObjectForKey(ParamObjectKey);

            // Only the first PARAM element is loaded; if there is none, the newly constructed
            // object is returned with its default values.
            var firstChild = xmlObjNodeList.Item(0);
            if (firstChild != null)
                po.LoadObject((XmlElement) firstChild);

            return po;
        }

        public static string SerializeDVToString(this IDataVector dv)
        {
            var dict = new Dictionary<int, string>();

            IVectorAxis xAxis = null, yAxis = null;
            VectorTools.GetPointers(dv, out xAxis, out yAxis);

            var xAxisStr = SerializeToString(xAxis);
            dict.Add((int) SerializationKeys.XAXIS, xAxisStr);
            var yAxisStr = SerializeToString(yAxis);
            dict.Add((int) SerializationKeys.YAXIS, yAxisStr);

            double[] data = null;
            yAxis.GetData(out data);
            var yDataStr = SerializeToString(data);
            dict.Add((int) SerializationKeys.YDATA, yDataStr);

            // Explicit x values are written only when the x axis holds its own data; for an
            // implicit axis only the serialized axis object is stored.
            if (!xAxis.ImplicitData)
            {
                xAxis.GetData(out data);
                var xDataStr = SerializeToString(data);
                dict.Add((int) SerializationKeys.XDATA, xDataStr);
            }

            if (dv.Title != null)
                dict.Add((int) SerializationKeys.TITLE, dv.Title);

            // Time is stored as a UTC file-time tick count in decimal text, which the reader turns
            // back into a date with DateTime.FromFileTimeUtc.
            dict.Add((int) SerializationKeys.TIME, dv.Time.ToFileTimeUtc().ToString());

            var uvs = dv as UVSpectrum;
            if (uvs != null)
            {
                // Dictionary.Add throws on a repeated key, so at most one sub-component of each of
                // the three kinds may be present; sub-components of other kinds are skipped.
                foreach (var iReportable in uvs.SubComponents)
                {
                    if (iReportable is UVCollectStatus)
                    {
                        // The ToString text is stored unchanged; the reader parses it as XML
                        // containing a PARAM element.
                        var str = iReportable.ToString();
                        dict.Add((int) SerializationKeys.COLLECTSTATUS, str);
                    }
                    else if (iReportable is UVBenchBase)
                    {
                        var str = iReportable.ToString();
                        dict.Add((int) SerializationKeys.BENCHPARAMS, str);
                    }
                    else if (iReportable is UVCollect)
                    {
                        var str = iReportable.ToString();
                        dict.Add((int) SerializationKeys.COLLECTPARAMS, str);
                    }
                }
            }

            return dict.SerializeToString();
        }

        public static IDataVector DeserializeDVFromString(this string strData)
        {
            // Example: a spectrum with an implicit x axis, no title and no sub-components
            // round-trips as keys 0, 1, 3 and 6.
            var dict = strData.DeserializeFromString<Dictionary<int, string>>();

            var spectrum = new UVSpectrum();

            IVectorAxis xAxis, yAxis;
            VectorTools.GetPointers(spectrum, out xAxis, out yAxis);

            // Without both axes the result is an empty new UVSpectrum, not null.
            if (!dict.ContainsKey((int) SerializationKeys.XAXIS))
                return spectrum;

            if (!dict.ContainsKey((int) SerializationKeys.YAXIS))
                return spectrum;

            xAxis = dict[(int) SerializationKeys.XAXIS].DeserializeFromString<IVectorAxis>();
            yAxis = dict[(int) SerializationKeys.YAXIS].DeserializeFromString<IVectorAxis>();

            // Once both axes are present YDATA must be too, or the indexer throws
            // KeyNotFoundException; XDATA is likewise required below when the x axis is not
            // implicit.
            var ydata = dict[(int) SerializationKeys.YDATA].DeserializeFromString<double[]>();

            // Index 1 is the y axis and index 0 the x axis; each axis is attached to the spectrum
            // before its data is set.
            spectrum.SetAxisByIndex(1, yAxis);
            yAxis.SetData(ydata);
            double[] xdata = null;

            spectrum.SetAxisByIndex(0, xAxis);
            if (!xAxis.ImplicitData)
            {
                xdata = dict[(int) SerializationKeys.XDATA].DeserializeFromString<double[]>();
                xAxis.SetData(xdata);
            }

            if (dict.ContainsKey((int) SerializationKeys.COLLECTSTATUS))
            {
                var paramObj = DeSerializeParamObject(dict[(int) SerializationKeys.COLLECTSTATUS],
                    (int) SerializationKeys.COLLECTSTATUS);
                // Each restored parameter object is appended to the spectrum's parameter manager,
                // viewed as an IList.
                AsParamObjManagerList(spectrum).Add(paramObj);
            }

            if (dict.ContainsKey((int) SerializationKeys.COLLECTPARAMS))
            {
                var paramObj = DeSerializeParamObject(dict[(int) SerializationKeys.COLLECTPARAMS],
                    (int) SerializationKeys.COLLECTPARAMS);
                AsParamObjManagerList(spectrum).Add(paramObj);
            }

            if (dict.ContainsKey((int) SerializationKeys.BENCHPARAMS))
            {
                var paramObj = DeSerializeParamObject(dict[(int) SerializationKeys.BENCHPARAMS],
                    (int) SerializationKeys.BENCHPARAMS);
                AsParamObjManagerList(spectrum).Add(paramObj);
            }

            if (dict.ContainsKey((int) SerializationKeys.TITLE))
            {
                var title = dict[(int) SerializationKeys.TITLE];
                spectrum.Title = title;
            }

            long ticks;
            // A missing or unparsable time leaves the spectrum's time at its default.
            if (dict.ContainsKey((int) SerializationKeys.TIME) && long.TryParse(
                    dict[(int) SerializationKeys.TIME], out ticks))
                spectrum.Time = DateTime.FromFileTimeUtc(ticks);

            return spectrum;
        }

        public static IList AsParamObjManagerList(IDataVector idv)
        {
            // Returns null when the manager does not implement IList.
            return AsParamObjManager(idv) as IList;
        }

        private static IParamObjectManager AsParamObjManager(IDataVector idv)
        {
            // idv must implement IParamObjectList: the as-cast result is used without a null
            // check, so any other vector throws NullReferenceException.
            IParamObjectManager pom;
            (idv as IParamObjectList).GetParamManager(out pom);
            return pom;
        }

        private static ParamObject MakeParamObjectForKey(SerializationKeys ParamObjectKey)
        {
            ParamObject p = null;

            // Only these four keys map to parameter objects; the axis, data, title and time keys
            // return null.
            switch (ParamObjectKey)
            {
                case SerializationKeys.BENCHPARAMS:
                    p = new UVBenchBase();
                    break;
                case SerializationKeys.COLLECTPARAMS:
                    p = new UVCollect();
                    break;
                case SerializationKeys.COLLECTSTATUS:
                    p = new UVCollectStatus();
                    break;
                case SerializationKeys.UVQUANTPARAMS:
                    p = new UVQuantParamObject();
                    break;
            }

            return p;
        }

        /// <summary>
        /// These numeric values are the keys written into serialized strings, so renumbering them
        /// changes how stored strings are read back.
        /// </summary>
        private enum SerializationKeys
        {
            XAXIS = 0,
            YAXIS = 1,
            XDATA = 2,
            YDATA = 3,
            COLLECTSTATUS = 4,
            TITLE = 5,
            TIME = 6,
            COLLECTPARAMS = 7,
            BENCHPARAMS = 8,
            UVQUANTPARAMS = 9
        }
    }
}
