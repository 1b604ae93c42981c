// Stand-in for VST.NET: the calls a host makes on a plug-in.
using System;
using System.Drawing;

namespace Jacobi.Vst.Core.Plugin
{
    public interface IVstPluginCommandStub
    {
        /// <summary>
        /// Creates the plug-in; every other call needs it.
        /// </summary>
        void Open();

        int GetInputCount();
        int GetOutputCount();
        int GetParameterCount();

        void SetSampleRate(float sampleRate);
        void SetBlockSize(int blockSize);

        /// <summary>
        /// Processes one block from the input channels into the output channels.
        /// </summary>
        void ProcessReplacing(VstAudioBuffer[] inputs, VstAudioBuffer[] outputs);

        Rectangle EditorGetRect();
        void EditorOpen(IntPtr hWnd);
        void EditorClose();

        /// <summary>
        /// The plug-in's state, for the host to keep.
        /// </summary>
        byte[] GetChunk();

        /// <summary>
        /// Gives back a state that GetChunk returned.
        /// </summary>
        void SetChunk(byte[] data);
    }
}
