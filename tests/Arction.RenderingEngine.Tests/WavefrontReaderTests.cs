using System;
using Arction.RenderingEngine;
using Xunit;

namespace Arction.RenderingEngine.Tests
{
    /// <summary>
    /// Skipped where WPF's PresentationCore is missing (Mono): every EngineMesh takes its default
    /// material from RenderingEngineBase, whose D3DImageCopy field then fails to load.
    /// </summary>
    public sealed class PresentationCoreFactAttribute : FactAttribute
    {
        public PresentationCoreFactAttribute()
        {
            if (Type.GetType("System.Windows.Interop.D3DImage, PresentationCore, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35") == null)
                Skip = "RenderingEngineBase does not load without PresentationCore (WPF)";
        }
    }

    public class WavefrontReaderTests
    {
        [PresentationCoreFact]
        public void Parse_QuadAndLine_GivesFaceMeshOfTwoTrianglesThenLineMesh()
        {
            // The reader the engine uses (RenderingEngineBase.CreateMesh). Z is mirrored for the
            // left-handed engine; a quad face becomes a fan of two triangles.
            string model = string.Join("\n",
                "# a quad and a line",
                "v 0 0 0", "v 1 0 0", "v 1 1 0", "v 0 1 1",
                "f 1 2 3 4",
                "l 1 3");

            EngineMesh mesh = new ObjectFileDataBase(1).Parse(model, "square.obj", true);

            Assert.Equal(MeshType.Face, mesh.MeshType);
            Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, mesh.VerticeIndex.ToArray());
            Assert.Equal(6, mesh.Vertices.Count);
            Assert.Equal(-1f, mesh.Vertices[5].Z);
            Assert.Equal(MeshType.Line, mesh.Next.MeshType);
            Assert.Equal(new[] { 0, 2 }, mesh.Next.VerticeIndex.ToArray());
            Assert.Null(mesh.Next.Next);
        }
    }
}
