using System;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using BRANELOR.Cyrarex.DataModels.FileModels;
using Xunit;

namespace BRANELOR.Cyrarex.DataModels.Tests
{
    public class ProjectManagerTests
    {
        [Fact]
        public void ALoadedProjectKnowsWhichFilesEachFileRestartsFrom()
        {
            string root = Path.Combine(Path.GetTempPath(), "fc-project-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "Case 1"));
            string model = Path.Combine(root, "wt_model.keyxm");
            string quasi = Path.Combine(root, "wt_quasi_static.keyxm");
            string dynamic = Path.Combine(root, "Case 1", "wt_Case 1_dynamic.keyxm");
            File.WriteAllText(model, "$LOAD CASE\n*ANALYSIS TYPE\n TYPE=STATIC\n");
            File.WriteAllText(quasi, "$LOAD CASE\n*RESTART\n LAST=\"wt_model.keyxm\"\n");
            // As Cyrarex Wind writes it: a Windows relative path, after a comment line.
            File.WriteAllText(dynamic, "$LOAD CASE\n*RESTART\nC restart from the quasi-static run\n LAST=\"..\\wt_quasi_static.keyxm\"\n*TIME\n");
            try
            {
                string projectFile = Path.Combine(root, "wt.fcproj");
                ProjectManager.CreateProject(projectFile, true);

                Assert.Equal("CyrarexProject", XDocument.Load(projectFile).Root.Name.LocalName);
                Assert.True(ProjectManager.IsInitialized);
                Assert.Equal(root, ProjectManager.RootFolder);
                for (int i = 0; i < 200 && ProjectManager.IsUpdatingDependencies; i++)
                    Thread.Sleep(50);
                Assert.False(ProjectManager.IsUpdatingDependencies);

                using (ProjectManager.WaitToReadProjectItems())
                {
                    Assert.Equal(new[] { model, quasi }, ProjectManager.GetRestartSlaves(dynamic, true));
                    Assert.Equal(new[] { quasi }, ProjectManager.GetRestartSlaves(dynamic, false));
                    Assert.Empty(ProjectManager.GetRestartSlaves(model, true));
                }

                ProjectManager.Reset();
                Assert.False(ProjectManager.IsInitialized);
                Assert.Empty(ProjectManager.GetRestartSlaves(dynamic, true));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
