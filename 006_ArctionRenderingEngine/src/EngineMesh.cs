/*
 * Keeps one drawable part of a model as a node in a singly linked list chained through Next. Each
 * node holds index lists into a shared ObjectFileDataBase, and initialize(ObjectFileDataBase)
 * expands them into flat per-corner lists of positions, normals and texture coordinates. A parser
 * fills the indices of every node first and then initializes each one. The other initialize
 * overload builds fresh data from caller arrays. Copy shares its data with the source, so
 * UpdateColors reaches both meshes.
 */
using System.Collections.Generic;
using Arction.RenderingDefinitions;
using SharpDX;

namespace Arction.RenderingEngine
{
	public class EngineMesh
	{
		/// <summary>
		/// After initialize, entry j is ObjectFileData.Vertices[VerticeIndex[j]], so a shared
		/// vertex appears once for each use.
		/// </summary>
		public List<Vector3> Vertices;
		public List<Vector3> Normals;
		public List<Vector2> TU;

		public MaterialBuffer Material;

		/// <summary>
		/// Indices into the ObjectFileData arrays, one per face or line corner; the three lists
		/// line up position by position only when every corner gave every part.
		/// </summary>
		public List<int> VerticeIndex;
		public List<int> NormalIndex;
		public List<int> TUIndex;

		public MeshType MeshType;
		public ObjectFileDataBase ObjectFileData;
		public DrawData DrawData;
		public EngineMesh Next;

		public bool Clockwise;
		/// <summary>
		/// The vertices are shared through the index lists (indexed drawing); false draws the
		/// vertices in index order without an index buffer.
		/// </summary>
		public bool Packed;
		/// <summary>
		/// True when some vertex color or the assigned material has alpha below 255.
		/// </summary>
		public bool HasTransparentColors;

		public Vector3 IntersectionPoint;
		public Vector3[] NearestTriangleCoordinates;
		public int NearestTriangleCoordinateIndex;
		private bool copyNormals; //Indicates whether normal data should be included to the parent object data or each and mesh individually

		/// <summary>
		/// count only sets the starting capacity of the six lists; they start empty, so
		/// initialized() stays false until an index is added.
		/// </summary>
		public EngineMesh(int count, MeshType mt, bool copyNormals = false)
		{
			this.Vertices = new List<Vector3>(count);
			this.Normals = new List<Vector3>(count);
			this.TU = new List<Vector2>(count);

			this.VerticeIndex = new List<int>(count);
			this.NormalIndex = new List<int>(count);
			this.TUIndex = new List<int>(count);

			this.Material = new MaterialBuffer(RenderingEngineBase.GetDefaultMaterial(), null);

			this.MeshType = mt;

			this.Next = null;

			this.NearestTriangleCoordinates = new Vector3[3];
			// -1 lies below any valid index into the three-entry array.
			this.NearestTriangleCoordinateIndex = -1;

			this.copyNormals = copyNormals;
		}

		//works like dispose, but EngineMesh obj is not destroyed
		public void DisposeTextures()
		{
			// Releases only the textures; the draw data, the mesh and the chain stay usable.
			if (this.DrawData != null)
				this.DrawData.DisposeTextures();
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// When disposing, the draw data is released and the rest of the chain is disposed, one
		/// nested call per node; both references are cleared either way.
		/// </summary>
		private void Dispose(bool disposing)
		{
			{
				if (disposing)
				{
					DrawData.DisposeAndNull(ref this.DrawData);

					if (this.Next != null)
						Next.Dispose();
				}

				this.DrawData = null;
				this.Next = null;
			}
		}

		/// <summary>
		/// On usemtl, ParseData closes a mesh and starts a new one only if this is true.
		/// </summary>
		internal bool initialized()
		{
			return (this.VerticeIndex.Count > 0);
		}

		/// <summary>
		/// Adds one flat entry per vertex index. Example: VerticeIndex {0,1,2,0,2,3} over four
		/// shared vertices gives six Vertices, with corners 0 and 2 repeated.
		/// </summary>
		internal void initialize(ObjectFileDataBase data)
		{
			this.ObjectFileData = data;
			this.Vertices.Clear();
			this.Normals.Clear();
			this.TU.Clear();
			this.Vertices.Capacity = this.VerticeIndex.Count;
			if (this.NormalIndex.Count > 0)
			{
				this.Normals.Capacity = this.NormalIndex.Count;
			}
			if (this.TUIndex.Count > 0)
			{
				this.TU.Capacity = this.TUIndex.Count;
			}

			// Loop through vertice indicies (all indicies)
			for (int j = 0; j < this.VerticeIndex.Count; j++)
			{
				int i = this.VerticeIndex[j];
				this.Vertices.Add(this.ObjectFileData.Vertices[i]);
				//  NormalIndex is specified
				if (this.NormalIndex.Count > 0)
				{
					this.Normals.Add(this.ObjectFileData.Normals[this.NormalIndex[j]]);
				}
				else if (ObjectFileData.Normals != null && ObjectFileData.Normals.Length > 0)
				{
					this.Normals.Add(this.ObjectFileData.Normals[i]);
				}
				// Corners past TUIndex, or with an index outside TU, add nothing, so TU can end up
				// shorter than Vertices and out of step with it.
				if (j < this.TUIndex.Count)
				{
					if (0 <= this.TUIndex[j] && ObjectFileData.TU.Length > this.TUIndex[j])
						this.TU.Add(this.ObjectFileData.TU[this.TUIndex[j]]);
				}
			}

			//Adds normal data to each mesh
			if (ObjectFileData.CopyNormals && ObjectFileData.Normals != null && ObjectFileData.Normals.Length != 0)
			{
				// Appends the whole normal array after the per-corner normals: 6 corners and 4
				// normals give 10 entries.
				this.Normals.AddRange(ObjectFileData.Normals);
			}
		}

		public int Count()
		{
			int count = 0;
			// Counts this node and every node reachable through Next; a lone mesh gives 1.
			for (EngineMesh mesh = this; mesh != null; mesh = mesh.Next)
			{
				count++;
			}
			return count;
		}

		public void UpdateColors(int[] colors)
		{
			// Null clears the shared per-vertex colors and marks the mesh opaque.
			if (colors == null)
			{
				HasTransparentColors = false;
				ObjectFileData.VerticeColors = null;
				return;
			}
			// mesh has wrong color count
			if (colors.Length != ObjectFileData.Vertices.Length)
			{
				return;
			}
			// The existing array is reused when its length already matches.
			if (ObjectFileData.VerticeColors == null ||
				ObjectFileData.VerticeColors.Length != colors.Length)
			{
				ObjectFileData.VerticeColors = new int[colors.Length];
			}
			System.Array.Copy(colors, ObjectFileData.VerticeColors, colors.Length);
			HasTransparentColors = CheckAlpha(colors);
		}

		public EngineMesh Copy()
		{
			// The copy points at the same ObjectFileData, gets a new MaterialBuffer that holds
			// only the material value, and gets its own index lists.
			EngineMesh mesh = new EngineMesh(1, this.MeshType);
			mesh.ObjectFileData = ObjectFileData;
			mesh.Material = new MaterialBuffer();
			mesh.Material.material = Material.material;

			mesh.MeshType = this.MeshType;

			if (this.NormalIndex != null && this.NormalIndex.Count > 0)
			{
				mesh.NormalIndex = new List<int>(this.NormalIndex.Count);
				foreach (var n in this.NormalIndex)
					mesh.NormalIndex.Add(n);
			}

			if (this.Normals != null && this.Normals.Count > 0)
			{
				mesh.Normals = new List<Vector3>(this.Normals.Count);
				foreach (var n in this.Normals)
					mesh.Normals.Add(n);
			}

			if (this.TU != null && this.TU.Count > 0)
			{
				mesh.TU = new List<Vector2>(this.TU.Count);
				foreach (var n in this.TU)
					mesh.TU.Add(n);
			}

			if (this.TUIndex != null && this.TUIndex.Count > 0)
			{
				mesh.TUIndex = new List<int>(this.TUIndex.Count);
				foreach (var n in this.TUIndex)
					mesh.TUIndex.Add(n);
			}

			if (this.VerticeIndex != null && this.VerticeIndex.Count > 0)
			{
				mesh.VerticeIndex = new List<int>(this.VerticeIndex.Count);
				foreach (var n in this.VerticeIndex)
					mesh.VerticeIndex.Add(n);
			}

			if (this.Vertices != null && this.Vertices.Count > 0)
			{
				mesh.Vertices = new List<Vector3>(this.Vertices.Count);
				foreach (var n in this.Vertices)
					mesh.Vertices.Add(n);
			}

			// Clears Vertices, Normals and TU and rebuilds them from the copied indices, so the
			// flat lists copied above are replaced.
			mesh.initialize(mesh.ObjectFileData);
			mesh.HasTransparentColors = HasTransparentColors;

			return mesh;
		}

		/// <summary>
		/// Builds new data owned by this mesh and copies its index lists into the mesh; the flat
		/// Vertices list is left as it was.
		/// </summary>
		internal void initialize(Vector3[] vertices, Vector3[] normals, int[] colors,
			int[] vertexIndexes, Vector2[] u, IBitmapData bitmap)
		{
			this.ObjectFileData = new ObjectFileDataBase(vertices.Length);
			this.ObjectFileData.CopyNormals = copyNormals;
			this.ObjectFileData.Vertices = new Vector3[vertices.Length];
			System.Array.Copy(vertices, this.ObjectFileData.Vertices, vertices.Length);
			// The given indices are reused for textures and normals, so u and normals are laid out
			// per vertex; with no indices, vertex i gets index i.
			if(vertexIndexes != null)
			{
				ObjectFileData.VerticeIndex = new List<int>(vertexIndexes.Length);
				ObjectFileData.VerticeIndex.AddRange(vertexIndexes);
				if(bitmap != null)
				{	// if we have texture data, we take indices same as vertices
					ObjectFileData.TUIndex = new List<int>(vertexIndexes.Length);
					ObjectFileData.TUIndex.AddRange(vertexIndexes);
				}
				if(normals != null)
				{	// if we have normal data, we take indices same as vertices
					ObjectFileData.NormalIndex = new List<int>(vertexIndexes.Length);
					ObjectFileData.NormalIndex.AddRange(vertexIndexes);
				}
			} else
			{
				ObjectFileData.VerticeIndex.Clear();
				ObjectFileData.VerticeIndex.Capacity = vertices.Length;
				for (int i = 0; i < vertices.Length; i++)
				{
					ObjectFileData.VerticeIndex.Add(i);	// vertex index is same as vertex itself
					if (bitmap != null)
					{	// if we have texture data, we take indices same as vertices
						ObjectFileData.TUIndex.Add(i);
					}
				}
			}
			this.VerticeIndex.Clear();
			this.VerticeIndex.AddRange(ObjectFileData.VerticeIndex);
			TUIndex.Clear();
			// Without a bitmap the mesh gets no texture indices, so initialize adds no TU.
			if(bitmap != null)
			{
				TUIndex.AddRange(ObjectFileData.TUIndex);
			}
			NormalIndex.Clear();
			// copying normal data to mesh is CustomMesh specific. So, it should be done in some other constructor, since
			// using the one above would cause all meshes to share normal data separately, which should not happen with all
			// the other mesh types.
			if(copyNormals && normals != null)
			{
				if (ObjectFileData.NormalIndex.Count > 0)
				{
					NormalIndex.AddRange(ObjectFileData.NormalIndex);
				}
				// Without copyNormals the new data keeps Normals null.
				ObjectFileData.Normals = new Vector3[normals.Length];
				System.Array.Copy(normals, ObjectFileData.Normals, normals.Length);
			}

			//copy colors
			if (colors != null)
			{
				ObjectFileData.VerticeColors = new int[colors.Length];
				System.Array.Copy(colors, ObjectFileData.VerticeColors, colors.Length);
				HasTransparentColors = CheckAlpha(colors);
			}

			if (u != null)
			{
				ObjectFileData.TU = new Vector2[u.Length];
				System.Array.Copy(u, ObjectFileData.TU, u.Length);
			}

			//copy texture
			Material.texture = bitmap;
		}

		/// <summary>
		/// Reads the top byte of each packed color as alpha and stops at the first value below 255.
		/// Example: 0x80FF0000 is negative, but the mask after the shift still gives 128, so it
		/// counts as transparent.
		/// </summary>
		private bool CheckAlpha(int[] colors)
		{
			for (int i = 0; i < colors.Length; i++)
			{
				var alpha = (colors[i] >> 24) & 0xff;
				if (alpha < 0xff)
				{
					return true;
				}
			}
			return false;
		}

	}
}
