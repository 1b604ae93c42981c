/*
 * Runs the plug-in as a host would, on a WAV file. The input is read whole into interleaved
 * floats, the plug-in is opened and given the file's sample rate and a 512-frame block size, and
 * its state is restored from the optional state file. One silent block is processed, then the
 * editor is embedded in a Windows Forms window sized to the editor's bounds plus a Process button.
 * Each click runs the whole input through the plug-in and writes a 32-bit float WAV with one
 * channel per plug-in output. Closing the window saves the state first and closes the editor
 * after.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Jacobi.Vst.Core;
using Levfier;
using NAudio.Wave;

namespace PluginHost
{
    /// <summary>
    /// Does a VST host's part for the plug-in: PluginHost &lt;in.wav&gt; &lt;out.wav&gt; [state file].
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Frames per block: every channel buffer in Process has this length, and the plug-in is
        /// told the same size through SetBlockSize.
        /// </summary>
        private static readonly int BlockSize = 512;

        /// <summary>
        /// Windows Forms needs the main thread in a single-threaded apartment.
        /// </summary>
        [STAThread]
        static int Main(string[] args)
        {
            // Input and output paths are required; without them the usage line is printed and the
            // exit code is 1.
            if (args.Length < 2)
            {
                Console.Error.WriteLine("PluginHost <in.wav> <out.wav> [state file]");
                return 1;
            }
            // Null means no state file: nothing is loaded at start and nothing is saved on close.
            string statePath = (args.Length > 2) ? args[2] : null;

            WaveFormat format;
            float[] input = ReadWave(args[0], out format);

            PluginCommandStub plugin = new PluginCommandStub();
            // Open comes before every other call on the plug-in, and the sample rate and block
            // size are set before any block is processed.
            plugin.Open();
            plugin.SetSampleRate(format.SampleRate);
            plugin.SetBlockSize(BlockSize);
            Console.WriteLine("{0} inputs, {1} outputs, {2} parameters", plugin.GetInputCount(), plugin.GetOutputCount(), plugin.GetParameterCount());

            // A state path that does not exist yet is only skipped here; closing the window
            // creates it.
            if (statePath != null && File.Exists(statePath))
            {
                plugin.SetChunk(File.ReadAllBytes(statePath));
            }

            // One silent block, as when a host starts processing: the editor then shows the
            // plug-in's inputs and outputs.
            Process(plugin, new float[BlockSize], 1, null);

            // The editor's size is read after the silent block, and the form's client area is that
            // size plus the docked button's height: a 400 by 300 editor and a 23-pixel button give
            // 400 by 323.
            Rectangle bounds = plugin.EditorGetRect();
            Form form = new Form();
            form.Text = "Levfier";
            Button processButton = new Button();
            processButton.Text = "Process";
            processButton.Dock = DockStyle.Bottom;
            form.Controls.Add(processButton);
            form.ClientSize = new Size(bounds.Width, bounds.Height + processButton.Height);
            // The editor is opened in Load, once the form's handle exists to parent it.
            form.Load += (sender, e) => plugin.EditorOpen(form.Handle);
            // The chunk is taken before EditorClose, while the editor is still open.
            form.FormClosing += (sender, e) =>
            {
                if (statePath != null)
                {
                    File.WriteAllBytes(statePath, plugin.GetChunk());
                }
                plugin.EditorClose();
            };
            processButton.Click += (sender, e) =>
            {
                // The output file has as many channels as the plug-in has outputs, not as the
                // input has, at the input's rate. Each click overwrites the file, and disposing
                // the writer finishes it before the message box appears.
                using (WaveFileWriter writer = new WaveFileWriter(args[1], WaveFormat.CreateIeeeFloatWaveFormat(format.SampleRate, plugin.GetOutputCount())))
                {
                    Process(plugin, input, format.Channels, writer);
                }
                MessageBox.Show(form, "Written to " + args[1]);
            };
            // Blocks until the window closes; the exit code is then 0.
            Application.Run(form);
            return 0;
        }

        /// <summary>
        /// Reads the whole file as interleaved samples.
        /// </summary>
        private static float[] ReadWave(string path, out WaveFormat format)
        {
            using (WaveFileReader reader = new WaveFileReader(path))
            {
                // The sample provider turns the file's samples into floats whatever their stored
                // format.
                ISampleProvider samples = reader.ToSampleProvider();
                format = samples.WaveFormat;
                // SampleCount counts frames, so frames times channels gives room for every
                // interleaved sample.
                float[] buffer = new float[reader.SampleCount * format.Channels];
                int count = samples.Read(buffer, 0, buffer.Length);
                // Read may return fewer samples than asked; the array is cut to what was read.
                Array.Resize(ref buffer, count);
                return buffer;
            }
        }

        /// <summary>
        /// Sends interleaved samples through the plug-in block by block, each of its inputs fed by
        /// the channel of the same number or the last one, and writes its outputs interleaved.
        /// </summary>
        private static void Process(PluginCommandStub plugin, float[] samples, int channels, WaveFileWriter writer)
        {
            // The arrays are made once and refilled for each block; each VstAudioBuffer reads and
            // writes its own array, so the plug-in sees every refill without new buffers.
            float[][] inputs = CreateChannels(plugin.GetInputCount());
            float[][] outputs = CreateChannels(plugin.GetOutputCount());
            VstAudioBuffer[] inBuffers = Array.ConvertAll(inputs, channel => new VstAudioBuffer(channel));
            VstAudioBuffer[] outBuffers = Array.ConvertAll(outputs, channel => new VstAudioBuffer(channel));
            float[] interleaved = new float[BlockSize * outputs.Length];

            // A 1300-frame input runs as blocks starting at 0, 512 and 1024, the last with 276
            // real frames.
            int frames = samples.Length / channels;
            for (int start = 0; start < frames; start += BlockSize)
            {
                // The last block is padded with silence.
                int count = Math.Min(BlockSize, frames - start);
                for (int c = 0; c < inputs.Length; c++)
                {
                    // Plug-in inputs beyond the file's channels repeat its last channel: a mono
                    // file feeds both of two inputs from channel 0, while extra file channels
                    // beyond the inputs are never read.
                    int source = Math.Min(c, channels - 1);
                    for (int i = 0; i < BlockSize; i++)
                    {
                        // Frame f of channel s sits at f * channels + s in the interleaved input.
                        inputs[c][i] = (i < count) ? samples[(start + i) * channels + source] : 0;
                    }
                }

                plugin.ProcessReplacing(inBuffers, outBuffers);

                // The silent start-up block passes a null writer, so its output is thrown away.
                if (writer != null)
                {
                    // Only the real frames are written, so the output file has exactly as many
                    // frames as the input even though the last block was padded.
                    for (int i = 0; i < count; i++)
                    {
                        for (int c = 0; c < outputs.Length; c++)
                        {
                            interleaved[i * outputs.Length + c] = outputs[c][i];
                        }
                    }
                    writer.WriteSamples(interleaved, 0, count * outputs.Length);
                }
            }
        }

        /// <summary>
        /// One block-sized array per channel; a count of 0 gives an empty array.
        /// </summary>
        private static float[][] CreateChannels(int count)
        {
            float[][] channels = new float[count][];
            for (int c = 0; c < count; c++)
            {
                channels[c] = new float[BlockSize];
            }
            return channels;
        }
    }
}
