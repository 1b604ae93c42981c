// Stand-in for VST.NET: routes a host's calls to the interfaces that the plug-in hands out.
using System;
using System.Drawing;
using System.IO;
using Jacobi.Vst.Core;
using Jacobi.Vst.Core.Plugin;

namespace Jacobi.Vst.Framework.Plugin
{
    public abstract class StdPluginDeprecatedCommandStub : IVstPluginCommandStub
    {
        /// <summary>
        /// Each interface is kept from Open, so a call made before Open, or for an interface the
        /// plug-in does not hand out, throws NullReferenceException here; VST.NET's stub checks for
        /// a missing interface and skips the call.
        /// </summary>
        private IVstPlugin plugin;
        private IVstPluginAudioProcessor audioProcessor;
        private IVstPluginParameters parameters;
        private IVstPluginEditor editor;
        private IVstPluginPersistence persistence;

        protected abstract IVstPlugin CreatePluginInstance();

        /// <summary>
        /// Creates the plug-in once and takes its interfaces, as a host learns what a plug-in has
        /// when it opens it.
        /// </summary>
        public void Open()
        {
            if (this.plugin != null)
            {
                return;
            }

            this.plugin = this.CreatePluginInstance();
            this.audioProcessor = this.plugin.GetInstance<IVstPluginAudioProcessor>();
            this.parameters = this.plugin.GetInstance<IVstPluginParameters>();
            this.editor = this.plugin.GetInstance<IVstPluginEditor>();
            this.persistence = this.plugin.GetInstance<IVstPluginPersistence>();
        }

        public int GetInputCount()
        {
            return this.audioProcessor.InputCount;
        }

        public int GetOutputCount()
        {
            return this.audioProcessor.OutputCount;
        }

        public int GetParameterCount()
        {
            return this.parameters.Parameters.Count;
        }

        public void SetSampleRate(float sampleRate)
        {
            this.audioProcessor.SampleRate = sampleRate;
        }

        public void SetBlockSize(int blockSize)
        {
            this.audioProcessor.BlockSize = blockSize;
        }

        public void ProcessReplacing(VstAudioBuffer[] inputs, VstAudioBuffer[] outputs)
        {
            this.audioProcessor.Process(inputs, outputs);
        }

        public Rectangle EditorGetRect()
        {
            return this.editor.Bounds;
        }

        public void EditorOpen(IntPtr hWnd)
        {
            this.editor.Open(hWnd);
        }

        public void EditorClose()
        {
            this.editor.Close();
        }

        public byte[] GetChunk()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                this.persistence.WritePrograms(stream, new VstProgramCollection());
                return stream.ToArray();
            }
        }

        public void SetChunk(byte[] data)
        {
            if (!this.persistence.CanLoadChunk(new VstPatchChunkInfo()))
            {
                return;
            }

            using (MemoryStream stream = new MemoryStream(data))
            {
                this.persistence.ReadPrograms(stream, new VstProgramCollection());
            }
        }
    }
}
