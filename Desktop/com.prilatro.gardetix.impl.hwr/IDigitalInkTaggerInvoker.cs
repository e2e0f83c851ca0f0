/*
 * Turns tagger calls into native invocations. It reads and writes the detection sensitivity of one
 * tag type and fetches the TagList of tags. Each method builds its parameter struct on the stack
 * and passes its address and sizeof, together with IFACE and a method index, to Invocation.
 */
using System.Runtime.InteropServices;
using com.prilatro.gardetix.engine;
using com.prilatro.gardetix.impl.engine;
using com.prilatro.gardetix.hwr;

namespace com.prilatro.gardetix.impl.hwr
{
    public sealed unsafe class IDigitalInkTaggerInvoker
    {
        // Methods
        private const int GET_DETECTION_SENSITIVITY = 0;
        /// <summary>
        /// The get and set structs put the tag-type field at the same offset; the set struct only
        /// appends sensitivity after it.
        /// </summary>
        private const int SET_DETECTION_SENSITIVITY = 1;
        private const int GET_TAGS = 2;

    // Classes
        [StructLayout(LayoutKind.Sequential)]
        private struct GetDetectionSensitivityParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            /// <summary>
            /// The tag type is sent as its int value, so TagType.SCRATCH_OUT is sent as 8.
            /// </summary>
            internal int tagType;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct GetTagsParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
        }
        [StructLayout(LayoutKind.Sequential)]
        private struct SetDetectionSensitivityParameters
        {
            internal unsafe void* engine;
            internal unsafe void* target;
            internal int tagType;
            /// <summary>
            /// sensitivity is passed as given; this side checks no range.
            /// </summary>
            internal float sensitivity;
        }

        // Public
        private const int IFACE = 403;

        public float GetDetectionSensitivity(EngineObject target, TagType type)
        {
            GetDetectionSensitivityParameters p = new GetDetectionSensitivityParameters { tagType = (int)type };
            return Invocation.Float(target, IFACE, GET_DETECTION_SENSITIVITY, &p, sizeof(GetDetectionSensitivityParameters));
        }

        public void SetDetectionSensitivity(EngineObject target, TagType type, float sensitivity)
        {
            SetDetectionSensitivityParameters p = new SetDetectionSensitivityParameters { tagType = (int)type, sensitivity = sensitivity };
            Invocation.Void(target, IFACE, SET_DETECTION_SENSITIVITY, &p, sizeof(SetDetectionSensitivityParameters));
        }

        public TagList GetTags(EngineObject target)
        {
            GetTagsParameters p = new GetTagsParameters();
            // GetTags takes no input beyond the target. The returned engine object is cast to
            // TagList, and a null result stays null.
            return (TagList)Invocation.Object(target, IFACE, GET_TAGS, &p, sizeof(GetTagsParameters));
        }


    // Constructors
        public IDigitalInkTaggerInvoker()
        {
        }

    }
}
