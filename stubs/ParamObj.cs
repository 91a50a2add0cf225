// Stand-in for the instrument software's parameter-object libraries (ParamObj, UVCollectParameters,
// UVBenchParameters, QuantFileFormat, ParamProperties): named, typed values kept as PARAM XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace ParamObj
{
    public class ParamObject
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public object GetByName(string name)
        {
            return _values.TryGetValue(name, out var value) ? value : null;
        }

        public void SetByName(string name, object value)
        {
            _values[name] = value;
        }

        public void LoadObject(XmlElement param)
        {
            foreach (var element in param.ChildNodes.OfType<XmlElement>())
                _values[element.Name] = Convert.ChangeType(element.InnerText,
                    Type.GetType(element.GetAttribute("Type"), true), CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return new XElement("PARAM", _values.Select(v => new XElement(v.Key,
                    new XAttribute("Type", v.Value.GetType().FullName),
                    Convert.ToString(v.Value, CultureInfo.InvariantCulture))))
                .ToString(SaveOptions.DisableFormatting);
        }
    }
}

namespace UVCollectParameters
{
    public class UVCollectStatus : ParamObj.ParamObject
    {
        public double ActualPathlength1 => GetByName(nameof(ActualPathlength1)) as double? ?? 0;

        public double ActualPathlength2 => GetByName(nameof(ActualPathlength2)) as double? ?? 0;

        public double BaselineValue1 => GetByName(nameof(BaselineValue1)) as double? ?? 0;

        public double BaselineWL1 => GetByName(nameof(BaselineWL1)) as double? ?? 0;

        public string SamplingDeviceName => GetByName(nameof(SamplingDeviceName)) as string ?? string.Empty;
    }

    public class UVCollect : ParamObj.ParamObject
    {
    }
}

namespace UVBenchParameters
{
    public class UVBenchBase : ParamObj.ParamObject
    {
    }
}

namespace QuantFileFormat
{
    public class UVQuantParamObject : ParamObj.ParamObject
    {
    }
}

namespace ParamProperties
{
    public class SpectrumResults : ParamObj.ParamObject
    {
    }
}
