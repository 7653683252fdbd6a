/*
 * Turns Wavefront OBJ text into a linked chain of EngineMesh objects that share one set of vertex,
 * normal, texture-coordinate and color arrays held by this ObjectFileData. Parse splits the text
 * into lines, and ParseObj reads them twice. The first pass counts entries so the arrays can be
 * sized. The second pass fills the arrays and appends zero-based indices to the current mesh,
 * starting a new mesh whenever a material change or a switch between faces and lines needs one.
 * Material libraries are read from disk beside the model, or else from an embedded resource of an
 * assembly named by the model path. Their entries go into a name-keyed dictionary that
 * usemtl_diffuse consults for each mesh. Finally every mesh in the chain gets ParseFinished with
 * this object.
 */
using System.Collections.Generic;
using System.IO;
using Arction.DirectX;
using System;
using System.Drawing;
using System.Reflection;
using System.Globalization;
using System.Text;
using SharpDX.Mathematics;

namespace Arction.RenderingEngine
{
  
    /// <summary>
    /// Represents loaded RAW 3D model content.
    /// </summary>
    public partial class ObjectFileData
    {

        #region PUBLIC - FIELDS

        /// <summary>List of 3D Vertices</summary>
        public Vector3[] Vertices;

        /// <summary>List of 3D Normals</summary>
        public Vector3[] Normals;

        /// <summary>List of Texture Coordinates</summary>
        public Vector2[] TU;

        /// <summary>List of Face Vertice Indices</summary>
        public List<int> VerticeIndex;

        /// <summary>List of Face Normal Indices</summary>
        public List<int> NormalIndex;

        /// <summary>List of Face Texture Coordinate Indices</summary>
        public List<int> TUIndex;

        /// <summary>List of Line Vertice Indices</summary>
        public List<int> LineIndex;

        /// <summary>Vertice RGBA-colors</summary>
        public int[] VerticeColors;
        
        #endregion

        #region PUBLIC - OBJECTFILEDATA(int count)
        /// <summary>
        ///  Creates the ObjectFileData buffers.
        /// </summary>
        /// <param name="count">Buffer capacity</param>
        public ObjectFileData(int count)
        {
            // The shared arrays stay null until ParseObj knows the counts; count only preallocates
            // index-list capacity. ParseObj appends face and line indices to each EngineMesh's own
            // lists.
            Vertices = null;
            Normals = null;
            TU = null;
            VerticeIndex = new List<int>(count);
            NormalIndex = new List<int>(count);
            TUIndex = new List<int>(count);
            LineIndex = new List<int>();
            VerticeColors = null;
        }
        #endregion

        # region ObjParsing

        /// <summary>
        /// Shared splitters for lines, whitespace-separated tokens and the v/vt/vn parts of a face
        /// token.
        /// </summary>
        static char[] lineBreakChars = { '\n' };
        static char[] wordBreakChars = { ' ' };
        static char[] faceBreakChars = { '/' };
        /// <summary>
        /// Parsing functionality to convert Wavefront OBJ 3D model to SharpDX 3D mesh.
        /// </summary>
        /// <param name="modelString">3D model content</param>
        /// <param name="modelName">3D model name</param>
        /// <param name="clockwise">True if triangle vertices are defined in clockwise order, False if counter-clockwise order</param>
        /// <returns>3D mesh containing the 3D model</returns>
        public EngineMesh Parse( string modelString, string modelName, bool clockwise) 
        {
            // Only '\n' splits lines, so a "\r\n" file leaves a trailing '\r' on each line for
            // later steps to handle.
            string[] lines = modelString.Split(lineBreakChars);
            EngineMesh engineMesh = ParseObj(lines, modelName, clockwise);
            engineMesh.Clockwise = clockwise;
            return engineMesh;
        }

        /// <summary>
        /// Builds the mesh chain and returns its head. i1, i2 and i3 count the vertices, normals
        /// and texture coordinates read so far, so a negative index is resolved against only what
        /// precedes it in the file.
        /// </summary>
        private EngineMesh ParseObj( string[] lines, string given_modelName,bool clockwise)
        {
            Dictionary<string, MaterialBuffer> materials = new Dictionary<string, MaterialBuffer>();
            EngineMesh engineMesh;

            // z stays the head of the chain while engineMesh advances to the mesh currently being
            // filled.
            EngineMesh z = new EngineMesh(10, MeshType.Unspecified);
            engineMesh = z;
            string usemtl = "";
            engineMesh.ObjectFileData = this;
            int vertexCount, normalCount, tuCount, colorCount, faceCount;
            bool nocolors = true;


            // count indices
            ParseCountIndices(ref lines, out vertexCount, out normalCount, out tuCount, out colorCount, out faceCount);

            // create one buffer per model file that are being loaded
            Vertices = new Vector3[vertexCount];
            Normals = new Vector3[normalCount];
            TU = new Vector2[tuCount];

            // Sized for every vertex in case any carries a color; dropped after the loop if none
            // did.
            VerticeColors = new int[vertexCount];

            int i1 = 0, i2 = 0, i3 = 0;

            for (int i0 = 0; i0 < lines.Length; i0++) 
            { 
                string line = lines[i0];
                if (line.Length < 1)
                    continue;

                string[] words = line.Split(wordBreakChars, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 1)
                    continue;
                // material library
                if (words[0] == (("mtllib")))
                {
                    try
                    {
                        // Any exception from loading or parsing the library is swallowed. The
                        // dictionary then lacks those names and usemtl_diffuse falls back to the
                        // default material.
                        mtllib(ref materials, given_modelName, words);
                    }
                    catch 
                    {
                    }
                } 
                // use material
                else if (words[0] == (("usemtl"))) 
                { 
                    // Names are lower-cased here and in parseMaterials, so material lookup ignores
                    // case.
                    usemtl = words[1].ToLower(); 
                    // A mesh that already holds content is closed off and a fresh Unspecified mesh
                    // is chained after it, so each material gets its own mesh.
                    if (engineMesh.IsUsed())
                    {
                        engineMesh.Vertices = new List<Vector3>(100);
                        engineMesh.Normals = new List<Vector3>(100);

                        engineMesh.Next = new EngineMesh(10, MeshType.Unspecified);
                        engineMesh =  engineMesh.Next;
                    }
                    usemtl_diffuse(materials, engineMesh, usemtl);
                } 
                // 3-dimensional vector of the normal
                else if (words[0] == (("vn"))) { Normals[i2++] = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture),float.Parse(words[2], CultureInfo.InvariantCulture), -float.Parse(words[3], CultureInfo.InvariantCulture)); }
                // 2-dimensional vector of the texture coordinates
                else if (words[0] == (("vt"))) { TU[i3++] = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture),1 - float.Parse(words[2], CultureInfo.InvariantCulture)); }
                // 3-dimensional vector of the point
                else if (words[0] == (("v"))) 
                {
                    // i1 is incremented after the store, so i1 - 1 below addresses this same
                    // vertex.
                    Vertices[i1++] = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture), -float.Parse(words[3], CultureInfo.InvariantCulture));
                    // Seven tokens mean "v x y z r g b" with alpha taken as 1.0; an eighth token
                    // supplies alpha. The color is packed into an int with ToRgba.
                    if (words.Length>= 7)
                    {
                        VerticeColors[i1 - 1] = new Color4(float.Parse(words[4], CultureInfo.InvariantCulture), float.Parse(words[5], CultureInfo.InvariantCulture), float.Parse(words[6], CultureInfo.InvariantCulture), words.Length == 8 ? float.Parse(words[7], CultureInfo.InvariantCulture) : float.Parse("1.0", CultureInfo.InvariantCulture)).ToRgba();
                        nocolors = false;
                    }
                } 
                // face
                else if (words[0] == (("f")) || words[0] == "t") 
                {
                    // The first face fixes an unused mesh's type. A mesh already holding lines
                    // gets a new Face mesh chained after it, with the current material applied, so
                    // faces and lines never share a mesh.
                    if (engineMesh.MeshType == MeshType.Unspecified)
                    {
                        engineMesh.MeshType = MeshType.Face;
                        usemtl_diffuse(materials, engineMesh, usemtl);
                    }
                    else if (engineMesh.MeshType == MeshType.Line)
                    {
                        engineMesh.Next = new EngineMesh(10, MeshType.Face);
                        engineMesh = engineMesh.Next;
                        usemtl_diffuse(materials, engineMesh, usemtl);
                    }

                    // Fewer than three vertex tokens yields no triangle.
                    if (words.Length >=4)
                    {
                        // The polygon is fan-triangulated from its first vertex. For "f a b c d"
                        // (words.Length 5) the triangles are (a,b,c) and (a,c,d).
                        string[] subw = words[1].Split(faceBreakChars);
                        if (clockwise)
                        {
                            for (int i = 2; i <= words.Length - 2; i++)
                            {
                                // The counts are passed as vertices, texture coordinates, normals,
                                // matching FFace's parameter order.
                                FFace(this, engineMesh, i1, i3, i2, subw);
                                string[] subwNext = words[i].Split(faceBreakChars);
                                FFace(this, engineMesh, i1, i3, i2, subwNext);
                                subwNext = words[i + 1].Split(faceBreakChars);
                                FFace(this, engineMesh, i1, i3, i2, subwNext);
                            }
                        }
                        else
                        {
                            // Emits the same triangles as the clockwise branch, (first, i, i+1),
                            // but appends them from the last one back to the first.
                            for (int i = words.Length - 2; i >= 2; i--)
                            {
                                FFace(this, engineMesh, i1, i3, i2, subw);
                                string[] subwNext = words[i].Split(faceBreakChars);
                                FFace(this, engineMesh, i1, i3, i2, subwNext);
                                subwNext = words[i + 1].Split(faceBreakChars);
                                FFace(this, engineMesh, i1, i3, i2, subwNext);
                            }
                        }
                    }
                }
                // line
                else if (words[0] == (("l"))) 
                {                       
                    // Mirrors the face handling: a mesh already holding faces is followed by a new
                    // Line mesh.
                    if (engineMesh.MeshType == MeshType.Unspecified)
                    {
                        engineMesh.MeshType = MeshType.Line;
                        usemtl_diffuse(materials, engineMesh, usemtl);
                    }
                    else if (engineMesh.MeshType == MeshType.Face)
                    {
                        engineMesh.Next = new EngineMesh(10, MeshType.Line);
                        engineMesh = engineMesh.Next;
                        usemtl_diffuse(materials, engineMesh, usemtl);
                    }

                    // A polyline becomes separate segments. "l 1 2 3" yields pairs (1,2) and
                    // (2,3), so VerticeIndex gains 0,1,1,2. Only vertex and texture indices are
                    // read; normals are not used for lines.
                    for (int s = 1; s + 1 < words.Length; s++)
                    for (int i = s; i <= s + 1; i++)
                    {
                        string[] subw = words[i].Split(faceBreakChars);
                        if (subw[0].Length > 0)
                        {
                            int offsetIndexToBeAddedToCurrent = int.Parse(subw[0]);
                            if (offsetIndexToBeAddedToCurrent < 0)
                            {
                                // A negative index counts back from the vertices read so far. With
                                // i1 = 5, "-1" gives 4.
                                offsetIndexToBeAddedToCurrent = (i1 + offsetIndexToBeAddedToCurrent);
                            }
                            else
                            {
                                offsetIndexToBeAddedToCurrent -= 1;
                            }
                            engineMesh.VerticeIndex.Add(offsetIndexToBeAddedToCurrent);
                        }
                        if (subw.Length > 1 && subw[1].Length > 0)
                        {
                            int offsetIndexToBeAddedToCurrent = int.Parse(subw[1]);
                            if (offsetIndexToBeAddedToCurrent < 0)
                            {
                                offsetIndexToBeAddedToCurrent = (i3 + offsetIndexToBeAddedToCurrent);
                            }
                            else
                            {
                                offsetIndexToBeAddedToCurrent -= 1;
                            }
                            engineMesh.TUIndex.Add(offsetIndexToBeAddedToCurrent);
                        }
                    }

                }
            }

            // free temp memory
            if (nocolors && VerticeColors != null)
                VerticeColors = null;

            // The last mesh in the chain gets fresh position and normal lists, matching what the
            // usemtl branch does when it closes a mesh.
            engineMesh.Vertices = new List<Vector3>(100);
            engineMesh.Normals = new List<Vector3>(100);

            // Rewinds to the head so that every mesh in the chain, in file order, is finished
            // against the filled shared arrays.
            engineMesh = z;
            while (engineMesh != null)
            {
                engineMesh.ParseFinished(this);
                engineMesh = engineMesh.Next;
            }

            return z;
        }

        /// <summary>
        /// Counts only lines whose first token is v, vn, vt, f/t or usemtl. faceCount counts f and
        /// t lines, and colorCount counts usemtl lines.
        /// </summary>
        private void ParseCountIndices(ref string[] lines, out int vertexCount, out int normalCount,out int tuCount, out int colorCount, out int faceCount) 
        {
            vertexCount = 0;
            normalCount = 0;
            tuCount = 0;
            colorCount = 0;
            faceCount = 0;
            // count indices
            for (int i0 = 0; i0 < lines.Length; i0++)
            {
                string line = lines[i0];
                if (line.Length == 0)
                    continue;

                // The array element is replaced, so ParseObj's second pass sees the line as
                // returned by CommentRemover.
                line = CommentRemover(line);
                lines[i0] = line;
                if (line.Length < 1) continue;

                string[] words = line.Split(wordBreakChars, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 1) continue;
                if (words[0] == (("vn"))) { normalCount++; }
                else if (words[0] == (("vt"))) { tuCount++; }
                else if (words[0] == (("v"))) { vertexCount++; }
                else if (words[0] == (("f")) || words[0] == "t") { faceCount++; }
                else if (words[0] == (("usemtl"))) { colorCount++; }
            }
        }

        /// <summary>
        /// Converts one face token of the form v, v/vt, v//vn or v/vt/vn into zero-based indices on
        /// the mesh's lists. A part that is absent or empty adds nothing to its list, so "3//2"
        /// appends vertex 2 and normal 1 but no texture index.
        /// </summary>
        internal static void FFace(ObjectFileData THIS,EngineMesh engineMesh,int vertexCount,int tuCount,int normalCount,string [] subw)
        {
             
                    if (0 < subw[0].Length)
                    {
                        int offsetIndexToBeAddedToCurrent = int.Parse(subw[0]);
                        if (offsetIndexToBeAddedToCurrent < 0)
                        {
                            // A relative index resolves against the count so far, e.g. -2 with
                            // vertexCount 10 gives 8. A positive index is 1-based and loses one.
                            offsetIndexToBeAddedToCurrent = (vertexCount + offsetIndexToBeAddedToCurrent);
                        }
                        else
                        {
                            offsetIndexToBeAddedToCurrent -= 1;
                        }
                        engineMesh.VerticeIndex.Add(offsetIndexToBeAddedToCurrent);
                    }
                    if (1 < subw.Length && 0 < subw[1].Length)
                    {
                        int offsetIndexToBeAddedToCurrent = int.Parse(subw[1]);
                        if (offsetIndexToBeAddedToCurrent < 0)
                        {
                            offsetIndexToBeAddedToCurrent = (tuCount + offsetIndexToBeAddedToCurrent);
                        }
                        else
                        {
                            offsetIndexToBeAddedToCurrent -= 1;
                        }
                        engineMesh.TUIndex.Add(offsetIndexToBeAddedToCurrent);
                    }
                    if (2 < subw.Length  && 0 < subw[2].Length)
                    {
                        int offsetIndexToBeAddedToCurrent = int.Parse(subw[2]);
                        if (offsetIndexToBeAddedToCurrent < 0)
                        {
                            offsetIndexToBeAddedToCurrent = (normalCount + offsetIndexToBeAddedToCurrent);
                        }
                        else
                        {
                            offsetIndexToBeAddedToCurrent -= 1;
                        }
                        engineMesh.NormalIndex.Add(offsetIndexToBeAddedToCurrent);
                    }
        }

        static char[] pathBreakChars = { '\\' };
        static char[] assemblyBreakChars = { '.' };
        /// <summary>
        /// Resolves the library name against the model's directory. For path_file
        /// "C:\models\cube.obj" and "mtllib cube.mtl" the path becomes "C:\models\cube.mtl".
        /// </summary>
        void mtllib(ref Dictionary<string, MaterialBuffer> materials, string path_file, string[] words)
        {
            string materialString = null;
            if (path_file != null)
            {
                string[] pathWords = path_file.Split(pathBreakChars);
                string filePath = pathWords[0] + @"\";
                for (int pu = 1; pu < pathWords.Length-1; pu++)
                    filePath += pathWords[pu] + @"\";

                // Rejoining all remaining tokens keeps file names that contain spaces.
                filePath += string.Join(" ", words, 1, words.Length - 1);

                filePath = filePath.Replace(@"/", @"\");
                if (File.Exists(filePath))
                {
                    materialString = File.ReadAllText(filePath);
                }
                else
                {
                    // Fallback: the text before path_file's first '.' is loaded as an assembly
                    // name, and the resource name is that assembly's name plus "." plus the last
                    // token with '/' removed.
                    string[] assemblyAndNameSpace = path_file.Split(assemblyBreakChars);

                    Assembly assembly = Assembly.Load(assemblyAndNameSpace[0]);

                    string resourcePath = assembly.GetName().Name + @"." + words[words.Length - 1];

                    using (Stream s = assembly.GetManifestResourceStream(resourcePath.Replace(@"/", "")))
                    {
                        if (s != null)
                        {
                            int stream_length = (int)s.Length;
                            byte[] bytes = new byte[stream_length];
                            s.Read(bytes, 0, stream_length);
                            // The resource bytes are decoded as ASCII.
                            materialString = Encoding.ASCII.GetString(bytes);
                        }
                    }
                }
            }
            // Runs even when no text was found, so the dictionary always gets at least the default
            // material under the current key.
            parseMaterials(ref materials, path_file, materialString);
        }

        /// <summary>
        /// Material state is accumulated in mat and stored under its name when the next newmtl or
        /// the end of the text arrives. Content before the first newmtl is stored under the empty
        /// name "", which is also the usemtl value ParseObj uses before any usemtl line.
        /// </summary>
        void parseMaterials(ref Dictionary<string, MaterialBuffer> materials, string path_file, string materialString)
        {
            MaterialBuffer mat = new MaterialBuffer(RenderingEngineBase.GetDefaultMaterial(), null);
            string usemtl = "";

            if (materialString != null)
            {

                char[] lineBreakChars = { '\n' };
                char[] wordBreakChars = { ' ' };

                string[] lines = materialString.Split(lineBreakChars);

                foreach (var line in lines)
                {
                    // A line that fails to parse, e.g. a missing value or a Color.FromArgb
                    // component outside 0..255, is skipped alone and the rest of the file is still
                    // read.
                    try
                    {
                        string[] words = CommentRemover(line).Split(wordBreakChars);
                        // Keywords are lower-cased, so "Kd", "KD" and "kd" all match the
                        // lower-case comparisons below.
                        words[0] = words[0].ToLower();

                        if (words[0] == (("newmtl")))
                        {
                            // Storing the pending material under the previous name lets a repeated
                            // newmtl name overwrite the earlier entry instead of throwing.
                            if (materials.ContainsKey(usemtl)) 
                                materials[usemtl] = mat;
                            else 
                                materials.Add(usemtl, mat);

                            // create new structure with default values
                            usemtl = words[1].ToLower();
                            mat = new MaterialBuffer(RenderingEngineBase.GetDefaultMaterial(), null);
                        }
                        // texture map
                        else if (words[0] == (("map_kd")) || words[0] == (("map_Kd")))
                        {
                            mat.texture = LoadImageFileStream(path_file, words);
                        } 
                        // ambient color
                        else if (words[0] == (("ka"))) 
                        { 
                            // Components 0..1 are scaled to bytes and truncated, e.g. 0.5 gives
                            // 127.
                            mat.material.Ambient = Color.FromArgb(255, (int)(255f * float.Parse(words[1], CultureInfo.InvariantCulture)), (int)(255f * float.Parse(words[2], CultureInfo.InvariantCulture)), (int)(255f * float.Parse(words[3], CultureInfo.InvariantCulture))); 
                        } 
                        // diffuse color
                        else if (words[0] == (("kd"))) 
                        {
                            // Keeps the current alpha so a "d" line earlier in the same material
                            // is not lost.
                            mat.material.Diffuse = Color.FromArgb(mat.material.Diffuse.A,(int)(255f * float.Parse(words[1], CultureInfo.InvariantCulture)), (int)(255f * float.Parse(words[2], CultureInfo.InvariantCulture)), (int)(255f * float.Parse(words[3], CultureInfo.InvariantCulture))); 
                        } 
                        // specular color
                        else if (words[0] == (("ks"))) 
                        {
                            mat.material.Specular = Color.FromArgb(255, (int)(255f * float.Parse(words[1], CultureInfo.InvariantCulture)), (int)(255f * float.Parse(words[2], CultureInfo.InvariantCulture)), (int)(255f * float.Parse(words[3], CultureInfo.InvariantCulture))); 
                        }
                        // dissolve value, 1 -> fully visible, 0 -> fully transparent
                        else if (words[0] == (("d")))
                        {
                            
                            // Only alpha changes, keeping the RGB set by Kd, so d and Kd may
                            // appear in either order. "d 0.5" gives alpha 127.
                            mat.material.Diffuse = Color.FromArgb((int)(255f * float.Parse(words[1], CultureInfo.InvariantCulture)), mat.material.Diffuse); 
                        }
                        else if (words[0] == (("ns")))
                        {
                            mat.material.Power = float.Parse(words[1], CultureInfo.InvariantCulture);
                        }
                    }
                    catch 
                    {
                    }
                }
            }
            
            // store last material
            if (materials.ContainsKey(usemtl)) 
                materials[usemtl] = mat; 
            else 
                materials.Add(usemtl, mat);
            
        }

        /// <summary>
        /// Copies the named material and texture onto the mesh and flags transparency when diffuse
        /// or specular alpha is below 255. An unknown name gets the default material and no
        /// texture, and HasTransparentColors is then left unchanged.
        /// </summary>
        void usemtl_diffuse(Dictionary<string, MaterialBuffer> materialsSet, EngineMesh engineMesh, string usemtl)
        {
            if (materialsSet.ContainsKey(usemtl))
            {
                engineMesh.Material.material = materialsSet[usemtl].material;
                engineMesh.Material.texture = materialsSet[usemtl].texture;
                engineMesh.HasTransparentColors = (materialsSet[usemtl].material.Diffuse.A < 255 || materialsSet[usemtl].material.Specular.A < 255);
            }
            else
            {
                engineMesh.Material.material = RenderingEngineBase.GetDefaultMaterial();
                engineMesh.Material.texture = null;
            }
        }

        /// <summary>
        /// Loads a texture named by the tokens after the keyword. A relative name is resolved
        /// against path_file's directory; otherwise, or if no such file exists, it comes from the
        /// embedded resource of the assembly named before path_file's first '.'. A null path_file,
        /// an unreadable file or a missing resource all give null.
        /// </summary>
        internal static Image LoadImageFileStream(string path_file, string[] words)
        {
            Image image = null;
            if (path_file != null)
            {
                string tuName = string.Join(" ", words, 1, words.Length - 1);
                if (!Path.IsPathRooted(tuName))
                {
                    string[] pathWords = path_file.Split(pathBreakChars);
                    string filePath = pathWords[0] + @"\";
                    for (int pu = 1; pu < pathWords.Length - 1; pu++)
                        filePath += pathWords[pu] + @"\";
                    // The directory's slashes are normalized to single backslashes before the
                    // texture name is appended.
                    filePath = filePath.Replace(@"/", @"\").Replace(@"\\", @"\").Replace(@"\\", @"\").Replace("//", @"\");
                    tuName = CommentRemover(filePath + tuName);
                }

                if (File.Exists(tuName))
                {
                    try
                    {
                        // A file that exists but cannot be decoded as an image is treated the same
                        // as a missing one.
                        image = Image.FromFile(tuName);
                    }
                    catch 
                    {
                        image = null;
                    }
                }
                else
                {
                    string[] assemblyAndNameSpace = path_file.Split(assemblyBreakChars);

                    Assembly assembly = Assembly.Load(assemblyAndNameSpace[0]);
                    string resourcePath;
                    resourcePath = assembly.GetName().Name + "." + words[words.Length - 1];
                    using (Stream stream = assembly.GetManifestResourceStream(resourcePath.Replace(@"/", "")))
                    {
                        if (stream != null)
                        {
                            using (Image streamImage = Image.FromStream(stream))
                            {
                                // GDI+ needs the source stream for as long as an Image made from
                                // it lives. Copying into a new Bitmap gives an image that stays
                                // usable after the stream is disposed.
                                image = new Bitmap(streamImage);
                            }
                        }
                    }
                }
            }
            return image;
        }
        #endregion
    }
}
