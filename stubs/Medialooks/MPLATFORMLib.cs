// Stand-in for MPLATFORMLib, the COM media engine that Windows alone has: the called members.
// Objects keep what the code sets and reads (devices, names, started state, the attached source)
// and produce no video or sound.
using System.Collections.Generic;

namespace MPLATFORMLib
{
    public class MObjectBase
    {
        /// <summary>Devices set by type, for example "DEVICE" to the chosen input.</summary>
        public Dictionary<string, (string Name, string Param)> Devices { get; } = new();

        public bool IsStarted { get; private set; }

        /// <summary>The object handed to ObjectStart, for example the live source a writer records.</summary>
        public object StartedWith { get; private set; }

        public void DeviceSet(string bsDeviceType, string bsName, string bsParam)
        {
            Devices[bsDeviceType] = (bsName, bsParam);
        }

        /// <summary>Properties set by name, for example "object::audio_gain".</summary>
        public Dictionary<string, string> Props { get; } = new();

        public void PropsSet(string bsPropsName, string bsPropsValue)
        {
            Props[bsPropsName] = bsPropsValue;
        }

        public void ObjectStart(object pSourceObject)
        {
            StartedWith = pSourceObject;
            IsStarted = true;
        }
    }

    public class MLiveClass : MObjectBase
    {
    }

    public class MWriterClass : MObjectBase
    {
        public string WriterName { get; private set; }

        public string WriterProps { get; private set; }

        public void WriterNameSet(string bsName, string bsProps)
        {
            WriterName = bsName;
            WriterProps = bsProps;
        }
    }
}
