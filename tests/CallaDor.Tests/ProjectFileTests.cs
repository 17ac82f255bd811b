using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using ExceptionSender.ExceptionCatcher;
using Renledex.Core.Force;
using Renledex.Core.Geometry;
using Renledex.Core.Project;
using Renledex.Core.Reinforcement;
using Renledex.Interface;
using Renledex.Utilities;
using Xunit;

namespace CallaDor.Tests
{
    /// <summary>
    /// SaveFile and OpenFile show message boxes (WPF, which Mono lacks) on failure, so these tests
    /// take the file formats one step below them: the Renledex binary format, and the
    /// BinaryFormatter stream of a project built here, without the result pages' WPF view models.
    /// </summary>
    public class ProjectFileTests
    {
        private static CompressionProject EditedProject()
        {
            var project = new CompressionProject();
            project.Member.Height = 24;
            project.Member.ConcreteData.Fc = 6000;
            project.Member.DistLoadEntities.Add(new WindLoadEntity { StartMagPressure = 0.02, EndMagPressure = 0.03 });
            return project;
        }

        /// <summary>Writes the project in the Renledex binary format and reads it back.</summary>
        private static CompressionProject WrittenAndRead(CompressionProject project, MemoryStream stream)
        {
            var writer = new RenledexWriter(stream);
            var written = new Dictionary<object, int>();
            writer.Write(ref project, ref written);
            stream.Position = 0;
            var reader = new BinaryReader(stream);
            var read = new Dictionary<int, object>();
            return CompressionProject.Read(ref reader, ref read);
        }

        /// <summary>Written as SaveFile writes, read as OpenFile reads: through the binder.</summary>
        private static object ThroughTheBinder(object file)
        {
            var stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, file);
            stream.Position = 0;
            return new BinaryFormatter { Binder = new ProjectFileBinder() }.Deserialize(stream);
        }

        [Fact]
        public void RenledexBinaryFormatReadsBackWhatItWrites()
        {
            var project = EditedProject();
            project.AddSteelMaterialCommand.Execute(null);
            var stream = new MemoryStream();
            var reopened = WrittenAndRead(project, stream);

            Assert.Equal(24, reopened.Member.Height);
            Assert.Equal(6000, reopened.Member.ConcreteData.Fc);
            Assert.Equal(0.02, reopened.Member.DistLoadEntities[0].StartMagPressure);
            Assert.Equal(0.03, reopened.Member.DistLoadEntities[0].EndMagPressure);
            Assert.Equal(stream.Length, stream.Position);
            // The reopened project analyses to the same results as the one saved.
            var saved = WallAnalysisTests.Analyse(EditedProject()).Member.StructuralMember.factoredLoadResults.Values.First();
            var again = WallAnalysisTests.Analyse(reopened).Member.StructuralMember.factoredLoadResults.Values.First();
            Assert.Equal(saved.Count, again.Count);
            for (int i = 0; i < saved.Count; i++)
                Assert.Equal(saved[i].Forces.Mz.Value, again[i].Forces.Mz.Value, 6);
            // A material that came with the file can be selected for removal like a new one.
            reopened.Member.MildMaterialsProps[0].Selected = true;
            Assert.True(reopened.RemoveSteelMaterialCommand.CanExecute(null));
        }

        [Fact]
        public void ReopenedStrandsSitAtTheDefaultOffsetsOfTheirPanel()
        {
            var project = new CompressionProject();
            project.Member.PanelWidth = 4;
            project.Member.StrandGridReinforcement.Add(new StrandReinforcement(project.Member));
            var reopened = WrittenAndRead(project, new MemoryStream());

            // 4 strands on a 4 ft panel: offsets 6, (48 - 12) / 3 = 12, 12, 12 from the edge.
            Assert.Equal(new[] { 6.0, 18.0, 30.0, 42.0 }, reopened.Member.StrandReinforcement.Select(s => s.FirstPoint.Z));
        }

        [Fact]
        public void ProjectErrorReportAndCrashFileReadBackThroughTheBinder()
        {
            // A project, and the report and crash records that carry one, as OpenFile and
            // OpenCrashFile read them.
            var saved = WallAnalysisTests.Analyse(EditedProject());
            saved.AddSteelMaterialCommand.Execute(null);
            var files = new object[] { saved, new ErrorReport { projectFile = saved }, new ExceptionData { data = saved } };
            foreach (var file in files)
            {
                object read = ThroughTheBinder(file);
                var reopened = (CompressionProject)((read as ErrorReport)?.projectFile ?? (read as ExceptionData)?.data ?? read);

                Assert.Equal(24, reopened.Member.Height);
                Assert.Equal(6000, reopened.Member.ConcreteData.Fc);
                // The commands come back with their delegates: adding a material still adds one.
                reopened.AddSteelMaterialCommand.Execute(null);
                Assert.Equal(2, reopened.Member.MildMaterialsProps.Count);
            }
        }

        [Fact]
        public void StripFootingProjectReadsBackThroughTheBinder()
        {
            var saved = new StripFootingProject();
            saved.Member.SlabWidth = 30;
            saved.AddLoadCommand.Execute(null);
            var reopened = (StripFootingProject)ThroughTheBinder(saved);

            Assert.Equal(30, reopened.Member.SlabWidth);
            Assert.Single(reopened.Member.StripFootingLoadEntities);
            reopened.AddLoadCommand.Execute(null);
            Assert.Equal(2, reopened.Member.StripFootingLoadEntities.Count);
        }

        [Fact]
        public void PolygonReadsBackWhatItWritesAndStaysShared()
        {
            var polygon = Polygon.CreateRectangle(2, 3);
            var stream = new MemoryStream();
            var writer = new RenledexWriter(stream);
            var written = new Dictionary<object, int>();
            writer.Write(ref polygon, ref written);
            writer.Write(ref polygon, ref written);
            stream.Position = 0;
            var reader = new BinaryReader(stream);
            var read = new Dictionary<int, object>();
            var first = Polygon.Read(ref reader, ref read);
            var second = Polygon.Read(ref reader, ref read);

            Assert.Equal(6, first.Area());
            Assert.Same(first, second);
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void DistributedLoadReadsBackItsAxis()
        {
            var load = new DistributedLoadEntity { Direction = Bases.X, StartMag = 1, EndMag = 4, StartLocation = 2, EndLocation = 8 };
            var stream = new MemoryStream();
            var writer = new RenledexWriter(stream);
            var written = new Dictionary<object, int>();
            writer.Write(ref load, ref written);
            stream.Position = 0;
            var reader = new BinaryReader(stream);
            var read = new Dictionary<int, object>();
            var reopened = DistributedLoadEntity.Read(ref reader, ref read);

            Assert.Equal(Bases.X, reopened.Direction);
            Assert.Equal(4, reopened.EndMag);
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void RecentFilesKeepTheLatestTenMostRecentFirstAndOnce()
        {
            CallaDor.MRUList.FilePath = Path.Combine(Path.GetTempPath(), "callador-mru-test.txt");
            File.Delete(CallaDor.MRUList.FilePath);
            var list = new CallaDor.MRUList();
            list.ReadMRUListFromFile();
            for (int i = 1; i <= 12; i++)
                list.AddFileToMRUList("p" + i + ".ewf");
            list.AddFileToMRUList("P5.EWF");

            var reread = new CallaDor.MRUList();
            reread.ReadMRUListFromFile();
            // 12 files keep p3..p12; reopening p5 (any case) moves it to the top without a copy.
            Assert.Equal(new[] { "P5.EWF", "p12.ewf", "p11.ewf", "p10.ewf", "p9.ewf", "p8.ewf", "p7.ewf", "p6.ewf", "p4.ewf", "p3.ewf" }, reread.Files);
        }
    }
}
