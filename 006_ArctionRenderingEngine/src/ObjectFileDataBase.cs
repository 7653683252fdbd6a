/*
 * Reads a Wavefront OBJ model from text into shared arrays of positions, normals, texture
 * coordinates and vertex colors, and returns a chain of EngineMesh objects that index into them.
 * ParseData makes two passes: GetDataCount cleans each line in place and counts entries so the
 * arrays are allocated once, then a second pass fills them. That pass also appends face and line
 * indices to the current mesh. Materials come from mtllib libraries, read from disk or an embedded
 * resource, and are applied by setMaterial. Finally every mesh expands its indices.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security;
using Arction.RenderingDefinitions;
using Arction.RenderingEngine;
using SharpDX;
using System;

namespace Arction.RenderingEngine
{
    public class ObjectFileDataBase
    {
        /// <summary>
        /// Separators for string.Split; the single-space split works only because GetDataCount has
        /// already collapsed all whitespace.
        /// </summary>
        public static char[] newLine = new char[] { '\n' };
        public static char[] space = new char[] { ' ' };
        public static char[] slash = new char[] { '/' };
        public static char[] doubleBSlash = new char[] { '\\' };
        public static char[] dot = new char[] { '.' };

        /// <summary>
        /// Sized from the counts of v, vn and vt lines and filled in file order; mesh index lists
        /// point into them.
        /// </summary>
        public Vector3[] Vertices;
        public Vector3[] Normals;
        public Vector2[] TU;

        public List<int> VerticeIndex;
        public List<int> NormalIndex;
        public List<int> TUIndex;
        public List<int> LineIndex;

        /// <summary>
        /// One packed color per vertex, or null when no v line carried a color.
        /// </summary>
        public int[] VerticeColors;
        
        /// <summary>
        /// When set, EngineMesh.initialize appends the whole Normals array to each mesh's normals.
        /// </summary>
        public bool CopyNormals;

        /// <summary>
        /// count only sets the starting capacity of the index lists; the arrays stay null until
        /// they are filled.
        /// </summary>
        public ObjectFileDataBase(int count)
        {
            this.Vertices = null;
            this.Normals = null;
            this.TU = null;

            this.VerticeIndex = new List<int>(count);
            this.NormalIndex = new List<int>(count);
            this.TUIndex = new List<int>(count);
            this.LineIndex = new List<int>();

            this.VerticeColors = null;
            this.CopyNormals = false;
        }

        //*******************************
        // Method:      Parse
        // FullName:    ObjectFileDataBase::Parse
        // Access:      public 
        // Returns:     Arction.RenderingEngine.EngineMesh
        // Qualifier:
        // Parameter:   string modelString
        // Parameter:   string modelName
        // Parameter:   bool clockwise
        //*******************************
        public EngineMesh Parse(string modelString, string modelName, bool clockwise)
        {
            // Lines are split on '\n' only; RemoveSpaces later drops the '\r' of Windows line
            // endings. modelName is the path used to find material libraries and textures, and
            // clockwise becomes doTextCoordsObjectRelative.
            string[] data = modelString.Split(newLine);
            EngineMesh mesh = ParseData(data, modelName, clockwise);
            mesh.Clockwise = clockwise;

            return mesh;
        }

        //*******************************
        // Method:      ParseData
        // FullName:    ObjectFileDataBase::ParseData
        // Access:      private 
        // Returns:     Arction.RenderingEngine.EngineMesh
        // Qualifier:
        // Parameter:   string[] data
        // Parameter:   string fileData
        // Parameter:   Boolean doTextCoordsObjectRelative
        //*******************************
        private EngineMesh ParseData(string[] data, string fileData, Boolean doTextCoordsObjectRelative)
        {
            // Material name table with lower-case keys, filled by every mtllib line and read by
            // setMaterial.
            Dictionary<string, MaterialBuffer> table = new Dictionary<string, MaterialBuffer>();

            // Head of the mesh chain; temp always points at the last node, where new indices go.
            EngineMesh temp = new EngineMesh(10, MeshType.Unspecified);
            EngineMesh result = temp;
            // Faces before any usemtl look up the empty name, which SetMaterials stores for
            // anything declared before the first newmtl.
            string mtlname = "";
            result.ObjectFileData = this;

            // reading number of datas to list
            int vcount = 0, ncount = 0, tucount = 0, linescount = 0, tuLineCount = 0;

            // Must run before the loop: besides counting, it rewrites each line with whitespace
            // collapsed, so the split on single spaces finds fields even after tabs or repeated
            // spaces.
            GetDataCount(ref data, out vcount, out ncount, out tucount, out linescount, out tuLineCount);

            // initializing global data
            this.Vertices = new Vector3[vcount];
            this.Normals = new Vector3[ncount];
            this.TU = new Vector2[tucount];
            // Allocated for every vertex and dropped at the end if no vertex had a color.
            this.VerticeColors = new int[vcount];

            int vCur = 0, nCur = 0, tuCur = 0;
            bool emptyColorDataExists = true;
            // reading data from file
            for (int line = 0; line < data.Length; line++)
            {
                string line_data = data[line];
                if (line_data.Length < 1)
                {
                    continue;
                }

                string[] field = line_data.Split(space);
                // Lines that are starts with 'mtllib' specifies the material library file contains material definitions
                if (field[0] == "mtllib")
                {
                    // A library that cannot be read or parsed is skipped; the table keeps what
                    // earlier libraries added, and unknown names later fall back to the default
                    // material.
                    try
                    {
                        SetMaterialLibrary(ref table, fileData, field);
                    }
                    catch (Exception)
                    {
                    }
                }
                // Lines that are starts with 'usemtl' specifies the material name to use for subsequent faces.
                else if (field[0] == "usemtl")
                {
                    // usemtl without a name is ignored; names are lower-cased to match the table
                    // keys.
                    if (field.Length > 1)
                    {
                        mtlname = field[1].ToLower();

                        // The new mesh stays Unspecified until the next f or l line sets its type.
                        if (temp.initialized())
                        {
                            temp.Next = new EngineMesh(10, MeshType.Unspecified);
                            temp = temp.Next;
                            temp.Vertices = new List<Vector3>(100);
                            temp.Normals = new List<Vector3>(100);
                        }

                        setMaterial(table, temp, mtlname);
                    }
                }
                // Lines that are starts with 'vn' specifies Polygonal or free-form geometry statement. Specifies normal vector in this context.
                else if (field[0] == "vn")
                {
                    // The Z component is negated for normals as for positions, so both are
                    // mirrored along Z alike.
                    this.Normals[nCur++] = new Vector3(
                        float.Parse(field[1], CultureInfo.InvariantCulture),
                        float.Parse(field[2], CultureInfo.InvariantCulture),
                        -float.Parse(field[3], CultureInfo.InvariantCulture)
                        );
                }
                // Lines that are starts with 'vt' specifies Polygonal or free-form geometry statement. Specifies a UVW mapping (U using this context) point.
                else if (field[0] == "vt")
                {
                    // V is flipped: a file value of 0.25 is stored as 0.75.
                    this.TU[tuCur++] = new Vector2(
                        float.Parse(field[1], CultureInfo.InvariantCulture),
                        1f - float.Parse(field[2], CultureInfo.InvariantCulture)
                        );
                }
                // Lines that are starts with 'v' specifies Polygonal or free-form geometry statement. Specifies a vertice point (XYZ and maybe WRGB).
                else if (field[0] == "v")
                {
                    this.Vertices[vCur++] = new Vector3(
                        float.Parse(field[1], CultureInfo.InvariantCulture),
                        float.Parse(field[2], CultureInfo.InvariantCulture),
                        -float.Parse(field[3], CultureInfo.InvariantCulture)
                        );
                    // Seven fields mean x y z r g b, and an eighth adds alpha; without it the
                    // color is opaque. Example: "v 0 0 0 1 0 0" stores opaque red packed by
                    // Color4.ToRgba.
                    if (7 <= field.Length)
                    {
                        this.VerticeColors[vCur - 1] = (new Color4(
                        float.Parse(field[4], CultureInfo.InvariantCulture),
                        float.Parse(field[5], CultureInfo.InvariantCulture),
                        float.Parse(field[6], CultureInfo.InvariantCulture),
                        ((field.Length == 8) ? float.Parse(field[7], CultureInfo.InvariantCulture) : float.Parse("1.0", CultureInfo.InvariantCulture))
                        )).ToRgba();
                        emptyColorDataExists = false;
                    }
                }
                // Lines that are starts with 'f' specifies Polygonal or free-form geometry statement. Specifies a face element.
                else if (field[0] == "f" || field[0] == "fo")
                {
                    // A mesh holds faces or lines, never both: the first f sets the type of an
                    // unspecified mesh, and an f after lines starts a new Face mesh with the
                    // current material.
                    if (temp.MeshType == MeshType.Unspecified)
                    {
                        temp.MeshType = MeshType.Face;
                        setMaterial(table, temp, mtlname);
                    }
                    else if (temp.MeshType == MeshType.Line)
                    {
                        temp.Next = new EngineMesh(10, MeshType.Face);
                        temp = temp.Next;
                        setMaterial(table, temp, mtlname);
                    }

                    // Fewer than three corners adds nothing; larger polygons are split into a fan
                    // around the first corner.
                    if (4 <= field.Length)
                    {
                        var field2 = field[1].Split(slash);
                        // Both branches emit the same triangles (first, c, c + 1) and differ only
                        // in their order. For "f 1 2 3 4" the first gives (1,2,3) then (1,3,4),
                        // the second (1,3,4) then (1,2,3).
                        if (doTextCoordsObjectRelative)
                        {
                            for (int c = 2; c <= field.Length - 2; c++)
                            {
                                // The counts read so far are passed so that negative, relative
                                // indices resolve against them.
                                AddMesh(this, temp, vCur, tuCur, nCur, field2);
                                var field3 = field[c].Split(slash);
                                AddMesh(this, temp, vCur, tuCur, nCur, field3);
                                field3 = field[c + 1].Split(slash);
                                AddMesh(this, temp, vCur, tuCur, nCur, field3);
                            }
                        }
                        else
                        {
                            for (int c = field.Length - 2; 2 <= c; c--)
                            {
                                AddMesh(this, temp, vCur, tuCur, nCur, field2);
                                var field3 = field[c].Split(slash);
                                AddMesh(this, temp, vCur, tuCur, nCur, field3);
                                field3 = field[c + 1].Split(slash);
                                AddMesh(this, temp, vCur, tuCur, nCur, field3);
                            }
                        }
                    }
                }
                // Lines that are starts with 'l' specifies Polygonal or free-form geometry statement. Specifies a line element.
                else if (field[0] == "l")
                {
                    // Same type rule as faces: an l after faces starts a new Line mesh.
                    if (temp.MeshType == MeshType.Unspecified)
                    {
                        temp.MeshType = MeshType.Line;
                        setMaterial(table, temp, mtlname);
                    }
                    else if (temp.MeshType == MeshType.Face)
                    {
                        temp.Next = new EngineMesh(10, MeshType.Line);
                        temp = temp.Next;
                        setMaterial(table, temp, mtlname);
                    }

                    // Each consecutive pair becomes one segment, so interior points repeat: "l 1 2
                    // 3" adds vertex indices 0, 1, 1, 2.
                    for (int s = 1; s + 1 < field.Length; s++)
                    for (int c = s; c <= s + 1; c++)
                    {
                        string[] field2 = field[c].Split(slash);
                        // An empty vertex part adds no index; a texture part, if present, is still
                        // read.
                        if (field2[0].Length > 0)
                        {
                            int index = int.Parse(field2[0]);
                            // Negative indices count back from the vertices read so far, so after
                            // 8 vertices -1 becomes 7; positive ones are 1-based.
                            if (index < 0)
                            {
                                index = vCur + index;
                            }
                            else
                            {
                                index--;
                            }
                            temp.VerticeIndex.Add(index);
                        }
                        if (field2.Length > 1 && field2[1].Length > 0)
                        {
                            int index = int.Parse(field2[1]);
                            if (index < 0)
                            {
                                index = tuCur + index;
                            }
                            else
                            {
                                index--;
                            }
                            temp.TUIndex.Add(index);
                        }
                    }
                }
            }

            // No vertex carried a color, so the meshes see no per-vertex colors.
            if (emptyColorDataExists && this.VerticeColors != null)
            {
                this.VerticeColors = null;
            }

            // Expansion waits until the whole file is read, so every index refers into fully
            // filled arrays.
            temp = result;
            while (temp != null)
            {
                temp.initialize(this);
                temp = temp.Next;
            }

            return result;
        }

        // Parse data to get count of data
        private void GetDataCount(ref string[] data, out int vertexCount, out int normalCount, out int textureCount, out int linesCount, out int textureLineCount)
        {
            vertexCount = 0;	// v
            normalCount = 0;	// vn
            textureCount = 0;	// vt
            linesCount = 0;		// f
            textureLineCount = 0;// l

            // Each cleaned line is written back into data through its element, which is what
            // ParseData's loop then reads; only the v, vn and vt counts size arrays.
            for (int l = 0; l < data.Length; l++)
            {
                string line_data = data[l];
                if (line_data.Length == 0)
                {
                    continue;
                }

                line_data = RemoveSpaces(line_data);
                data[l] = line_data;

                if (line_data.Length < 1)
                {
                    continue;
                }

                string[] field = line_data.Split(space);
                if (field[0] == "v")
                {
                    vertexCount++;
                }
                else if (field[0] == "f" || field[0] == "fo")
                {
                    linesCount++;
                }
                else if (field[0] == "vn")
                {
                    normalCount++;
                }
                else if (field[0] == "l" || field[0] == "lo")
                {
                    textureLineCount++;
                }
                else if (field[0] == "vt")
                {
                    textureCount++;
                }
            }
        }

        // Mehtod to remove spaces from a String
        public unsafe static string RemoveSpaces(string source)
        {
            // Collapses every run of spaces, tabs and '\r' into one space and drops leading and
            // trailing ones. Example: "  v\t1  2\r" becomes "v 1 2".
            int sourceLength = source.Length;

            // A lone '\r', all that remains of an empty Windows line after splitting on '\n',
            // gives an empty string.
            if (sourceLength == 0 || (sourceLength == 1 && source[0] == '\r'))
                return "";

            char[] temp = new char[sourceLength];
            char[] dst = null;

            // Starts true so that leading separators are dropped.
            bool space = true;
            int count = 0;

            fixed (char* pSrc = source)
            {
                for (int i = 0; i < sourceLength; i++)
                {
                    char ch = pSrc[i];

                    if (ch == ' ' || ch == '\r' || ch == '\t')
                    {
                        // A separator at the last character is never emitted; earlier trailing
                        // ones are removed below.
                        if (!space && i < sourceLength - 1)
                        {
                            space = true;
                            temp[count++] = ' ';
                        }
                    }
                    else
                    {
                        temp[count++] = ch;
                        space = false;
                    }
                }

                while (0 < count && temp[count - 1] == ' ')
                    count--;

                // An exact-size copy is made only when something was dropped.
                if (count < temp.Length)
                {
                    dst = new char[count];
                    Array.Copy(temp, dst, count);
                }
                else
                {
                    dst = temp;
                }
            }

            return new string(dst);
        }

        //*******************************
        // Method:      AddMesh
        // FullName:    ObjectFileDataBase::AddMesh
        // Access:      private static 
        // Returns:     void
        // Qualifier:
        // Parameter:   ObjectFileDataBase obj
        // Parameter:   EngineMesh mesh
        // Parameter:   int offset
        // Parameter:   int vtOffset
        // Parameter:   int ntOffset
        // Parameter:   string[] field
        //*******************************
        private static void AddMesh(ObjectFileDataBase obj, EngineMesh mesh, int offset, int vtOffset, int ntOffset, string[] field)
        {
            // field is one corner split on '/', such as "v", "v/vt", "v//vn" or "v/vt/vn". Empty
            // parts add nothing, so a corner without a texture index leaves TUIndex out of step
            // with VerticeIndex.
            if (0 < field[0].Length)
            {
                // int.Parse throws on a malformed vertex or texture index, and the exception
                // leaves Parse; the normal part below uses TryParse and is skipped instead.
                int index = int.Parse(field[0]);
                if (index < 0)
                {
                    index = offset + index;
                }
                else
                {
                    index--;
                }
                mesh.VerticeIndex.Add(index);
            }

            if (1 < field.Length && 0 < field[1].Length)
            {
                int index = int.Parse(field[1]);
                if (index < 0)
                {
                    index = vtOffset + index;
                }
                else
                {
                    index--;
                }
                mesh.TUIndex.Add(index);
            }

            if (2 < field.Length && 0 < field[2].Length)
            {
                int index;
                // Backslashes are trimmed before parsing, so "3\" reads as 3.
                if (int.TryParse(field[2].Trim('\\'), out index))
                {
                    if (index < 0)
                    {
                        index = ntOffset + index;
                    }
                    else
                    {
                        index--;
                    }
                    mesh.NormalIndex.Add(index);
                }
            }
        }

        //*******************************
        // Method:      SetMaterialLibrary
        // FullName:    ObjectFileDataBase::SetMaterialLibrary
        // Access:      private 
        // Returns:     void
        // Qualifier:
        // Parameter:   Dictionary<string, MaterialBuffer> table
        // Parameter:   string fileData
        // Parameter:   string[] field
        //*******************************
        private void SetMaterialLibrary(ref Dictionary<string, MaterialBuffer> table, string fileData, string[] field)
        {
            // Everything after the keyword is joined with single spaces, so a library name
            // containing spaces forms one path, resolved against the model path's directory.
            string mateiralData = null;
            if (fileData != null)
            {
                string replacedString = Path.Combine(Path.GetDirectoryName(fileData), string.Join(" ", field, 1, field.Length - 1));

                if (File.Exists(replacedString))
                {
                    mateiralData = File.ReadAllText(replacedString);
                }
                else
                {
                    // The embedded-resource fallback takes the model path's text before its first
                    // dot as the assembly name. The resource is that name plus '.' plus the last
                    // field, with "/.." removed. Example: "Asm.Models.cube.obj" with "mtllib
                    // cube.mtl" looks up "Asm.cube.mtl" in assembly Asm.
                    string[] splittedNames = fileData.Split(dot);
                    Assembly assembly = Assembly.Load(splittedNames[0]);
                    string file = assembly.GetName().Name + '.' + field[field.Length - 1];
                    using (Stream stream = assembly.GetManifestResourceStream(file.Replace("/..", "")))
                    {
                        if (stream != null)
                        {
                            int length = (int)stream.Length;
                            byte[] data = new byte[length];
                            stream.Read(data, 0, length);
                            // The resource bytes are decoded as ASCII.
                            mateiralData = System.Text.Encoding.ASCII.GetString(data);
                        }
                    }
                }
            }
            // Runs even with no data, so at least the empty-name default entry is stored.
            SetMaterials(ref table, fileData, mateiralData);
        }

        //*******************************
        // Method:      SetMaterials
        // FullName:    ObjectFileDataBase::SetMaterials
        // Access:      private 
        // Returns:     void
        // Qualifier:
        // Parameter:   Dictionary<string, MaterialBuffer> table
        // Parameter:   string fileData
        // Parameter:   string data
        //*******************************
        private void SetMaterials(ref Dictionary<string, MaterialBuffer> table, string fileData, string data)
        {
            // Properties build up in this buffer and are stored under the current name when the
            // next newmtl or the end is reached. The buffer stored first, for lines before any
            // newmtl, goes under the empty name.
            MaterialBuffer mtlmbTemp = new MaterialBuffer(RenderingEngineBase.GetDefaultMaterial(), null);
            string mtlname = "";

            if (data != null)
            {
                char[] charSeperators = new char[] { '\n' };
                char[] charSpace = new char[] { ' ' };
                data.Split(charSeperators);
                foreach (string line in data.Split(charSeperators))
                {
                    // A malformed line is skipped, and the rest of the library is still read.
                    try
                    {
                        string[] elements = RemoveSpaces(line).Split(charSpace);
                        // Keywords are compared in lower case, so Kd and kd both match.
                        elements[0] = elements[0].ToLower();
                        if (elements[0] == "newmtl")
                        {
                            // A name defined twice keeps its last definition.
                            if (table.ContainsKey(mtlname))
                            {
                                table[mtlname] = mtlmbTemp;
                            }
                            else
                            {
                                table.Add(mtlname, mtlmbTemp);
                            }
                            mtlmbTemp = new MaterialBuffer(RenderingEngineBase.GetDefaultMaterial(), null);
                            mtlname = elements[1].ToLower();
                        }
                        else
                        {
                            if (elements[0] == "map_kd" || elements[0] == "map_ka" || elements[0] == "map_d")
                            {
                                mtlmbTemp.BitmapInfo = new BitmapInfo(fileData, elements);
                            }
                            else if (elements[0] == "illum")
                            {
                                // Not in use
                            }
                            else if (elements[0] == "kd")
                            {
                                // Channels from 0 to 1 are scaled and truncated, so 0.5 becomes
                                // 127. The existing alpha is kept, so an earlier d or Tr survives.
                                mtlmbTemp.material.m_diffuseColor
                                = ColorRD.FromArgb(mtlmbTemp.material.m_diffuseColor.A,
                                    (int)(255.0f * float.Parse(elements[1], CultureInfo.InvariantCulture)),
                                    (int)(255.0f * float.Parse(elements[2], CultureInfo.InvariantCulture)),
                                    (int)(255.0f * float.Parse(elements[3], CultureInfo.InvariantCulture)));
                            }
                            else if (elements[0] == "ks")
                            {
                                mtlmbTemp.material.m_specularColor = ColorRD.FromArgb(255,
                                    (int)(255.0f * float.Parse(elements[1], CultureInfo.InvariantCulture)),
                                    (int)(255.0f * float.Parse(elements[2], CultureInfo.InvariantCulture)),
                                    (int)(255.0f * float.Parse(elements[3], CultureInfo.InvariantCulture)));
                            }
                            else if (elements[0] == "ke")
                            {
                                mtlmbTemp.material.m_emissiveColor = ColorRD.FromArgb(255,
                                                            (int)(255.0f * float.Parse(elements[1], CultureInfo.InvariantCulture)),
                                                            (int)(255.0f * float.Parse(elements[2], CultureInfo.InvariantCulture)),
                                                            (int)(255.0f * float.Parse(elements[3], CultureInfo.InvariantCulture)));
                            }
                            else if (elements[0] == "tr")
                            {
                                // Tr is transparency, so alpha = 255 - 255 * Tr and 0.25 gives
                                // 191. d below is opacity, so 0.25 gives 63; whichever comes later
                                // wins.
                                mtlmbTemp.material.m_diffuseColor = ColorRD.FromArgb((int)(255f - 255.0f * float.Parse(elements[1], CultureInfo.InvariantCulture)), mtlmbTemp.material.m_diffuseColor);
                            }
                            else if (elements[0] == "d")
                            {
                                mtlmbTemp.material.m_diffuseColor = ColorRD.FromArgb((int)(255.0f * float.Parse(elements[1], CultureInfo.InvariantCulture)), mtlmbTemp.material.m_diffuseColor);
                            }
                            else if (elements[0] == "ns")
                            {
                                // Ns is stored as given, without scaling.
                                mtlmbTemp.material.m_fSpecularPower = float.Parse(elements[1], CultureInfo.InvariantCulture);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            // Stores the last material read, or the default one under the empty name when the
            // library was empty or missing.
            if (table.ContainsKey(mtlname))
            {
                table[mtlname] = mtlmbTemp;
            }
            else
            {
                table.Add(mtlname, mtlmbTemp);
            }
        }

        //*******************************
        // Method:      setMaterial
        // FullName:    ObjectFileDataBase::setMaterial
        // Access:      private 
        // Returns:     void
        // Qualifier:
        // Parameter:   Dictionary<string, MaterialBuffer> table
        // Parameter:   EngineMesh mesh
        // Parameter:   string mtlname
        //*******************************
        private void setMaterial(Dictionary<string, MaterialBuffer> table, EngineMesh mesh, string mtlname)
        {
            // The material value and bitmap info are copied into the mesh's own buffer. The
            // texture is loaded anew on each call, so meshes sharing a material each get their own
            // texture.
            if (table.ContainsKey(mtlname))
            {
                mesh.Material.material = table[mtlname].material;
                mesh.Material.BitmapInfo = table[mtlname].BitmapInfo;
                mesh.Material.texture = LoadTexture(table[mtlname].BitmapInfo);
                MaterialBuffer material = table[mtlname];
                // Transparency here comes from the material's diffuse and specular alpha only.
                mesh.HasTransparentColors = material.material.m_diffuseColor.A < 255
                    || material.material.m_specularColor.A < 255;
                return;
            }
            // An unknown name gives the default material and no texture; BitmapInfo and
            // HasTransparentColors are left as they were.
            mesh.Material.material = RenderingEngineBase.GetDefaultMaterial();
            mesh.Material.texture = null;
        }

        //*******************************
        // Method:      LoadTexture
        // FullName:    ObjectFileDataBase::LoadTexture
        // Access:      private 
        // Returns:     Arction.RenderingDefinitions.IBitmapData
        // Qualifier:
        // Parameter:   BitmapInfo bitmapInfo
        //*******************************
        private IBitmapData LoadTexture(BitmapInfo bitmapInfo)
        {
            // No file name means no texture.
            if (string.IsNullOrEmpty(bitmapInfo.Filename))
            {
                return null;
            }
            // The image is disposed when the using block ends, after BitmapDataWinForms is built
            // from it; a null image gives null.
            using (System.Drawing.Image image = SetTexture(bitmapInfo.Filename, bitmapInfo.LineSet))
            {
                if (image != null)
                {
                    return new BitmapDataWinForms(image);
                }
            }
            return null;
        }

        //*******************************
        // Method:      SetTexture
        // FullName:    ObjectFileDataBase::SetTexture
        // Access:      internal static 
        // Returns:     System.Drawing.Image
        // Qualifier:
        // Parameter:   string fileData
        // Parameter:   string[] data
        //*******************************
        internal static System.Drawing.Image SetTexture(string fileData, string[] data)
        {
            System.Drawing.Image image = null;

            if (fileData != null)
            {
                // data is the split map line: the keyword is dropped and the rest joined with
                // spaces as the path. A relative path is resolved against the model's directory; a
                // rooted one is used as is.
                string text = string.Join(" ", data, 1, data.Length - 1);

                if (!Path.IsPathRooted(text))
                {
                    text = Path.Combine(Path.GetDirectoryName(fileData), text);
                }

                try
                {
                    if (File.Exists(text))
                    {
                        image = System.Drawing.Image.FromFile(text);
                    }
                    else
                    {
                        // Uses the same embedded-resource fallback as material libraries, keyed by
                        // the last element of the map line.
                        string[] splitFileData = fileData.Split('.');
                        Assembly assembly = Assembly.Load(splitFileData[0]);
                        string file = assembly.GetName().Name + '.' + data[data.Length - 1];
                        using (Stream stream = assembly.GetManifestResourceStream(file.Replace("/..", "")))
                        {
                            if (stream != null)
                            {
                                using (System.Drawing.Image streamImage = System.Drawing.Image.FromStream(stream))
                                {
                                    // Image.FromStream needs its stream for the image's lifetime,
                                    // so the image is copied into a new Bitmap before the using
                                    // blocks close the stream.
                                    image = new System.Drawing.Bitmap(streamImage);
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure, such as a missing assembly or an unreadable image, gives null.
                    image = null;
                }
            }
            return image;
        }
    }

}
