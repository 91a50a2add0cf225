// Stand-in for the instrument software's data-vector libraries (DataVectorInterfaces, SpectrumFileFormat,
// DataVectorOperations): a spectrum with an x and a y axis, a title, a time and its parameter objects.
using System;
using System.Collections;
using System.Linq;
using ParamObj;

namespace DataVectorInterfaces
{
    public interface IDataVector
    {
        string Title { get; }

        DateTime Time { get; }
    }

    public interface IVectorAxis
    {
        bool ImplicitData { get; }

        void GetData(out double[] data);

        void SetData(double[] data);
    }

    public interface IParamObjectList
    {
        ParamObject GetParamObjectByName(string name);

        void GetParamManager(out IParamObjectManager manager);
    }

    public interface IParamObjectManager : IList
    {
    }

    public class VectorAxis : IVectorAxis
    {
        private double[] _data;

        public bool ImplicitData { get; set; }

        public void GetData(out double[] data)
        {
            data = _data;
        }

        public void SetData(double[] data)
        {
            _data = data;
        }
    }
}

namespace SpectrumFileFormat
{
    using DataVectorInterfaces;

    public class UVSpectrum : IDataVector, IParamObjectList
    {
        private readonly IVectorAxis[] _axes = { new VectorAxis(), new VectorAxis() };
        private readonly ParamObjectManager _manager = new ParamObjectManager();

        public string Title { get; set; }

        public DateTime Time { get; set; } = DateTime.Now;

        public IList SubComponents => _manager;

        public IVectorAxis GetAxisByIndex(int index)
        {
            return _axes[index];
        }

        public void SetAxisByIndex(int index, IVectorAxis axis)
        {
            _axes[index] = axis;
        }

        public ParamObject GetParamObjectByName(string name)
        {
            return _manager.OfType<ParamObject>().FirstOrDefault(p => p.GetType().FullName == name);
        }

        public void GetParamManager(out IParamObjectManager manager)
        {
            manager = _manager;
        }

        private class ParamObjectManager : ArrayList, IParamObjectManager
        {
        }
    }
}

namespace DataVectorOperations
{
    using DataVectorInterfaces;
    using SpectrumFileFormat;

    public static class VectorTools
    {
        public static void GetPointers(IDataVector dataVector, out IVectorAxis xAxis, out IVectorAxis yAxis)
        {
            var spectrum = (UVSpectrum) dataVector;
            xAxis = spectrum.GetAxisByIndex(0);
            yAxis = spectrum.GetAxisByIndex(1);
        }
    }
}
