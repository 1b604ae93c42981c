/*
 * Tests AmplifierFile's saving and loading of an amplifier design. A fixed design goes through a
 * temporary file and through a memory stream, and each reading must give back every status except
 * the Input0 and Output0 controls, in written order and with their values. Streams holding
 * something other than a list of the plug-in's own statuses must fail with FileReadFailException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using Levfier.FileIO;
using Levfier.GUI.EditorControls.Exceptions;
using Levfier.GUI.Status;
using Xunit;

namespace Levfier.Tests
{
    public class AmplifierFileTests
    {
        /// <summary>
        /// Stands for a control on the canvas, giving its status.
        /// </summary>
        private class StatusCreater : IStatusCreatable
        {
            /// <summary>
            /// GetStatus always returns this same object; the settable Id is not copied into it, so
            /// the status's own Id is what gets written.
            /// </summary>
            private readonly ControlStatus status;

            public StatusCreater(ControlStatus status)
            {
                this.status = status;
            }

            public ControlStatus GetStatus()
            {
                return this.status;
            }

            public string Id { get; set; }
        }

        /// <summary>
        /// A status type from outside the plug-in.
        /// </summary>
        [Serializable]
        private class ForeignStatus : ControlStatus
        {
        }

        /// <summary>
        /// The design is Input0 to gain control E1 to Output0 over chains L1 and L2, plus knob M1
        /// that drives E1's parameter P1 between -20 and 20. Select is lazy, so every call gives
        /// new StatusCreater objects.
        /// </summary>
        private static IEnumerable<IStatusCreatable> Design()
        {
            EditorControlStatus gain = new EditorControlStatus() { Name = "Symmetric", Id = "E1", Position = new Point(120, 48) };
            gain.ParameterStatuses.Add(new ParameterStatus() { Name = "Gain[dB]", Id = "P1", Value = 6 });
            return new ControlStatus[]
            {
                new EditorControlStatus() { Name = "Input", Id = "Input0" },
                gain,
                new ChainControlStatus() { Name = "Chain", Id = "L1", UpperId = "Input0", LowerId = "E1" },
                new ChainControlStatus() { Name = "Chain", Id = "L2", UpperId = "E1", LowerId = "Output0" },
                new MainParameterStatus() { Name = "Drive", Id = "M1", TargetId = "P1", MaxValue = 20, MinValue = -20 },
                new EditorControlStatus() { Name = "Output", Id = "Output0" },
            }.Select(status => new StatusCreater(status));
        }

        private static void AssertDesign(IEnumerable<ControlStatus> statuses)
        {
            ControlStatus[] read = statuses.ToArray();
            // The Input and Output statuses are dropped and the rest keep their order, so read[0]
            // is E1, read[1] is L1 and read[3] is M1.
            Assert.Equal(new[] { "E1", "L1", "L2", "M1" }, read.Select(status => status.Id));

            EditorControlStatus gain = (EditorControlStatus)read[0];
            Assert.Equal("Symmetric", gain.Name);
            Assert.Equal(new Point(120, 48), gain.Position);
            Assert.Equal("Gain[dB]", gain.ParameterStatuses.Single().Name);
            Assert.Equal("P1", gain.ParameterStatuses.Single().Id);
            Assert.Equal(6, gain.ParameterStatuses.Single().Value);

            ChainControlStatus chain = (ChainControlStatus)read[1];
            // L1 still names Input0 even though Input0's own status is not read back.
            Assert.Equal("Input0", chain.UpperId);
            Assert.Equal("E1", chain.LowerId);

            MainParameterStatus knob = (MainParameterStatus)read[3];
            Assert.Equal("Drive", knob.Name);
            Assert.Equal("P1", knob.TargetId);
            Assert.Equal(20, knob.MaxValue);
            Assert.Equal(-20, knob.MinValue);
        }

        [Fact]
        public void DesignReadsBackWithoutInputAndOutput()
        {
            AmplifierFile file = new AmplifierFile();
            // GetTempFileName creates an empty file, which WriteToFile overwrites; the finally
            // block deletes it even if an assertion fails.
            string path = Path.GetTempFileName();
            try
            {
                file.WriteToFile(path, Design());
                AssertDesign(file.ReadFromFile(path));
            }
            finally
            {
                File.Delete(path);
            }

            MemoryStream stream = new MemoryStream();
            file.WriteToStream(stream, Design());
            // Writing leaves the position at the end, so it must go back to 0 before reading.
            stream.Position = 0;
            AssertDesign(file.ReadFromStream(stream));
        }

        [Fact]
        public void StreamWithoutStatusesFailsToRead()
        {
            MemoryStream stream = new MemoryStream();
            // A well-formed serialized object that is only a string, not a status list.
            new BinaryFormatter().Serialize(stream, "no design");
            stream.Position = 0;

            Assert.Throws<FileReadFailException>(() => new AmplifierFile().ReadFromStream(stream));

            // Only the plug-in's own status types are read back.
            stream = new MemoryStream();
            // The list type is the expected one, but its element is a ControlStatus subclass from
            // the test assembly.
            new BinaryFormatter().Serialize(stream, new List<ControlStatus>() { new ForeignStatus() { Name = "Foreign", Id = "F1" } });
            stream.Position = 0;
            Assert.Throws<FileReadFailException>(() => new AmplifierFile().ReadFromStream(stream));
        }
    }
}
