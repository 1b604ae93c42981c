// Stand-in for VST.NET: the interfaces that a plug-in hands out.
using System;
using System.Drawing;
using System.IO;
using Jacobi.Vst.Core;

namespace Jacobi.Vst.Framework
{
    /// <summary>
    /// The plug-in itself, which hands out its interfaces.
    /// </summary>
    public interface IVstPlugin
    {
        /// <summary>
        /// Returns the plug-in's implementation of T, or null where it has none.
        /// </summary>
        T GetInstance<T>() where T : class;
    }

    public interface IVstPluginAudioProcessor
    {
        int InputCount { get; }
        int OutputCount { get; }
        float SampleRate { get; set; }
        int BlockSize { get; set; }

        void Process(VstAudioBuffer[] inChannels, VstAudioBuffer[] outChannels);
    }

    public interface IVstPluginEditor
    {
        Rectangle Bounds { get; }
        VstKnobMode KnobMode { get; set; }

        void Open(IntPtr hWnd);
        void Close();
        void KeyDown(byte ascii, VstVirtualKey virtualKey, VstModifierKeys modifers);
        void KeyUp(byte ascii, VstVirtualKey virtualKey, VstModifierKeys modifers);
        void ProcessIdle();
    }

    public interface IVstPluginPersistence
    {
        bool CanLoadChunk(VstPatchChunkInfo chunkInfo);
        void ReadPrograms(Stream stream, VstProgramCollection programs);
        void WritePrograms(Stream stream, VstProgramCollection programs);
    }

    public interface IVstPluginParameters
    {
        VstParameterCollection Parameters { get; }
    }
}
