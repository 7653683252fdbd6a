/*
 * Turns shapefiles into a deflate-compressed binary map file and reports progress through the
 * ConversionStateChanged event. There are three entry routes. SelectFilesAndConvert and
 * MapConvert(string, int) run a file-selection dialog, start an XML map configuration with an
 * XmlWriter, and hand files and writer to ConvertSHP(string[] ...). ConvertFromFile parses an
 * existing configuration into a MapConversionInfo and passes it to ConvertMap. Every route
 * converts on a new worker thread (joined only when the constructor asked for synchronous
 * conversion) and ends in ConvertSHP(ShpConverter ...), which serializes all layers, triangulates
 * polygons for fill patterns and writes the file through SaveFile. The outcome is left in
 * map_conversion_result and map_conversion_error, which those threads share with the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using A;

namespace Arction.WinForms.Charting.Maps
{
    /// <summary>
    /// Map container.
    /// </summary>
    [Description("Map container.")]
    [TypeConverter(typeof(Arction.WinForms.Charting.TypeConverters.GeneralTypeConverter))]
    public partial class MapConverter
    {
        #region fields

        /// <summary>
        /// When true, ConvertMap and ConvertSHP join the worker thread, so the public calls return
        /// only after conversion has finished; when false they return as soon as the thread has
        /// started.
        /// </summary>
        private bool convert_map_synchronous;

        /// <summary>
        /// Outcome of the last conversion. The parsing code and the worker threads write it, and
        /// its final value is only settled after the Done event has been raised or a synchronous
        /// call has returned.
        /// </summary>
        internal ConversionResult map_conversion_result;

        /// <summary>
        /// Text that goes with map_conversion_result. It is empty on success, holds an exception
        /// message or ToString() output on failure, or holds a fixed explanation when no layer has
        /// entities.
        /// </summary>
        internal string map_conversion_error = "";

        /// <summary>
        /// Path of the XML map configuration that SelectFilesAndConvert and MapConvert(string, int)
        /// write. It is either a directory picked in the selection form or a fresh temporary file.
        /// </summary>
        internal string MapDirectory;

        /// <summary>
        /// True when MapDirectory came from Path.GetTempFileName rather than from the selection
        /// form.
        /// </summary>
        internal bool map_directory_temp;

        /// <summary>
        /// Backing delegate for ConversionStateChanged. Handlers are invoked on the worker thread,
        /// not on the thread that subscribed, so WinForms handlers must marshal to their UI thread
        /// themselves.
        /// </summary>
        [NonSerialized]
        private ConversionStateChangedHandler map_conversion_event;

        /// <summary>
        /// Dynamic conversion filename.
        /// </summary>
        [NonSerialized]
        private String map_conversion_filename;

        /// <summary>
        /// Tick stamp of the last Running progress report. PolygonTriangulator_CY compares it with
        /// the current time to throttle reports to one every 5,000,000 ticks, which is half a
        /// second.
        /// </summary>
        [NonSerialized]
        private long map_conversion_timelog = System.DateTime.Now.Ticks;

        /// <summary>
        /// Number of triangles emitted since the last serialization started. It is reset in
        /// ConvertSHP(ShpConverter ...) and passed as the progress amount of Running events.
        /// </summary>
        [NonSerialized]
        private int map_conversion_counter = 0;

        #endregion

        #region constructors

        /// <summary>
        /// Construct a new MapConverter object
        /// </summary>
        /// <param name="waitConversion">Should the Control wait for the conversion to complete. Default should be false.</param>
        /// <example>
        /// <code>
        /// <![CDATA[
        /// MapConverter mc= new MapConverter(false);
        /// mc.ConversionStateChanged += ChangeState;
        /// mc.SelectFilesAndConvert();
        /// ]]>
        /// </code>
        /// </example>
        public MapConverter(bool waitConversion)
        {
            // Fixed for the object's lifetime, because every route reads this flag when it starts
            // its thread.
            this.convert_map_synchronous = waitConversion;
        }

        #endregion

        #region events

        /// <summary>
        /// Delegate for map conversion method
        /// </summary>
        [Description("Delegate for map conversion method")]
        public event ConversionStateChangedHandler ConversionStateChanged
        {
            // Subscribes without a lock: it builds the combined delegate from a snapshot and
            // publishes it only if the field still holds that snapshot, and retries otherwise.
            add
            {
                while (true)
                {
                    // The snapshot must be re-read on every pass, because a failed exchange means
                    // another thread changed the field in between.
                    var current = this.map_conversion_event;
                    var combined = (ConversionStateChangedHandler)System.Delegate.Combine(current, value);
                    // Reference comparison against the snapshot. On a mismatch the combined
                    // delegate is discarded and the loop rebuilds it from the newer value, so two
                    // racing subscriptions cannot overwrite each other.
                    if (System.Threading.Interlocked.CompareExchange(ref this.map_conversion_event, combined, current) == (object)current)
                    {
                        break;
                    }
                }
            }
            // Mirrors add with the same compare-and-swap retry loop.
            remove
            {
                while (true)
                {
                    var current = this.map_conversion_event;
                    // Delegate.Remove drops the last matching entry from the invocation list and
                    // yields null once no handler is left. Removing a handler that is not
                    // subscribed leaves the list unchanged.
                    var removed = (ConversionStateChangedHandler)System.Delegate.Remove(current, value);
                    if (System.Threading.Interlocked.CompareExchange(ref this.map_conversion_event, removed, current) == (object)current)
                    {
                        break;
                    }
                }
            }
        }

        #endregion

        #region method

        /// <summary>
        /// Convert SHP file to internal LightningChart binary format.
        /// <para>Conversion is based on map defined by mapping configuration file.</para>
        /// </summary>
        /// <param name="fileName">SHP file to convert.</param>
        /// <param name="configurationFile">Mapping configuration file to be used.</param>
        public void ConvertFromFile(string fileName, string configurationFile)
        {
            // Delegates to the configuration parser. Parse failures are not thrown but left in
            // map_conversion_result as SHPConfigurationMismatch; when conversion is asynchronous,
            // the conversion's own result arrives later through the event and fields.
            MapConvert(
                fileName,
                configurationFile);
        }

        /// <summary>
        /// Get reference to converted map.
        /// </summary>
        /// <returns>FileStream of converted file.</returns>
        public FileStream GetConvertedMap()
        {
            // Opens the temporary output written by the MapConvert overloads. FileMode.Open throws
            // if that file does not exist yet, so call this only after Done or after a synchronous
            // conversion. The caller owns the returned stream and must dispose it.
            return new FileStream(map_conversion_filename, FileMode.Open);
        }

        /// <summary>
        /// Open and select input and output files for conversion
        /// </summary>
        /// <returns>True if conversion was started.</returns>
        public bool SelectFilesAndConvert()
        {
            // First dialog: the user picks shapefiles, layer names and types, coordinate system
            // and, optionally, the configuration location. Any result other than OK makes the
            // method return false without touching state.
            SelectFilesForm filetestform = new SelectFilesForm();
            if (filetestform.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string[] shpFiles = filetestform.GetFiles();
                // An empty selection returns false before any XML file is created.
                if (shpFiles.Length == 0)
                {
                    return false;
                }

                string[] namesOfLayers = filetestform.GetNamesOfLayers();
                MapLayer.LayerType[] typesOfLayers = filetestform.GetMapLayerTypes();
                PointDouble2D[] selectItems = null;
                Int32 currentCoordinateSystem = filetestform.GetSelectedCoordinateSytemEpsg();

                // Define output file for map configuration
                if (filetestform.map_directory_temp != null && 0 < filetestform.map_directory_temp.Length)
                {
                    // A location taken from the selection form is kept, so the flag records that
                    // MapDirectory is not a temporary file.
                    this.MapDirectory = filetestform.map_directory_temp;
                    this.map_directory_temp = false;
                }
                else
                {
                    // GetTempFileName creates an empty file on disk, and XmlWriter.Create below
                    // overwrites it.
                    this.MapDirectory = System.IO.Path.GetTempFileName();
                    this.map_directory_temp = true;
                }
                // Fixed subfolder of the common application-data folder, used only as the starting
                // directory of the second dialog.
                string shpRootPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + System.IO.Path.DirectorySeparatorChar + "Arction" + System.IO.Path.DirectorySeparatorChar;
                
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = ("    ");
                // The writer is opened now but closed by the conversion thread after ShpConverter
                // has used it, or by the cancel path below. It stays open across the second
                // dialog.
                XmlWriter writer = XmlWriter.Create(this.MapDirectory, settings);

                // Map file version
                int mapFileVersion = 1;

                // The Map element is left open here; the elements written inside it later belong
                // to the same document. The MapVersion value 1 is what MapConvert(string, string)
                // parses back with int.Parse.
                writer.WriteStartElement("Map");
                writer.WriteAttributeString("MapVersion", null, mapFileVersion.ToString());

                // Insert map coordinate information
                writer.WriteElementString("CoordinateSystem", currentCoordinateSystem.ToString());
                // The EPSG name is also passed to ConvertSHP, which stores it in the binary file
                // header through SaveFile.
                writer.WriteElementString("EPSGName", filetestform.GetSelectedCoordinateEpsgName());
                
                // Open dialog and save its result as the output file
                OpenFileDialog openMapDirectory = new OpenFileDialog();
                // An open-file dialog acts as a save picker: CheckFileExists is false, so a new
                // file name is accepted as long as its folder exists.
                openMapDirectory.Filter = "Map Files (*.xml)|*.xml|All files (*.*)|*.*";
                openMapDirectory.Title = "Choose absolute path where to save configuration file based on the selected shapefiles...";
                openMapDirectory.CheckFileExists = false;
                openMapDirectory.CheckPathExists = true;
                openMapDirectory.InitialDirectory = shpRootPath;
                // The binary map produced by ConvertSHP is written to the path chosen here, not to
                // MapDirectory, which receives the XML configuration.
                openMapDirectory.FileName = "*.xml";

                // let user to select output configuration file
                if (openMapDirectory.ShowDialog() == DialogResult.OK)
                {
                    // All main preparations have been done, so we can start to
                    // convert selected shafiles and save it as binary format
                    ConvertSHP(shpFiles, namesOfLayers, typesOfLayers, selectItems, currentCoordinateSystem, openMapDirectory.FileName, filetestform.GetSelectedCoordinateEpsgName(), writer);
                    // True only means the conversion thread started (or, when synchronous,
                    // finished). The real outcome is in map_conversion_result.
                    return true;
                }
                // Cancelling the second dialog ends here. XmlWriter.Close closes the still-open
                // Map element, leaving a configuration that has a coordinate system but no layers.
                writer.Close();
            }
            return false;
        }
        #endregion

        #region private
        /// <summary>
        /// Variant driven by one shapefile path: the selection form opens preloaded with it, and
        /// the binary output goes to a temporary file that GetConvertedMap can open.
        /// </summary>
        internal ConversionResult MapConvert(string shpfile, int coordinateSystem)
        {
            // Checked before any dialog appears, so a missing file is reported without user
            // interaction.
            if (!System.IO.File.Exists(shpfile))
            {
                return ConversionResult.SHPFileNotFound;
            }

            SelectFilesForm filetestform = new SelectFilesForm(shpfile);
            if (filetestform.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string[] shpFiles = filetestform.GetFiles();
                if (shpFiles.Length == 0)
                {
                    // Distinguishes an empty selection from a cancelled dialog, which falls
                    // through to Canceled below.
                    return ConversionResult.NoSelectedFiles;
                }

                string[] namesOfLayers = filetestform.GetNamesOfLayers();
                MapLayer.LayerType[] typesOfLayers = filetestform.GetMapLayerTypes();
                PointDouble2D[] selectItems = null;
                Int32 currentCoordinateSystem = filetestform.GetSelectedCoordinateSytemEpsg();

                // Define output file for map configuration
                if (filetestform.map_directory_temp != null && 0 < filetestform.map_directory_temp.Length)
                {
                    this.MapDirectory = filetestform.map_directory_temp;
                    this.map_directory_temp = false;
                }
                else
                {
                    this.MapDirectory = System.IO.Path.GetTempFileName();
                    this.map_directory_temp = true;
                }

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.IndentChars = ("    ");
                // Same configuration header as in SelectFilesAndConvert. Here the writer is closed
                // only by the conversion thread, because there is no second dialog to cancel.
                XmlWriter writer = XmlWriter.Create(MapDirectory, settings);

                // Map file version
                int mapFileVersion = 1;

                writer.WriteStartElement("Map");
                writer.WriteAttributeString("MapVersion", null, mapFileVersion.ToString());

                // Insert map coordinate information
                writer.WriteElementString("CoordinateSystem", currentCoordinateSystem.ToString());
                writer.WriteElementString("EPSGName", filetestform.GetSelectedCoordinateEpsgName());

                // Save converted map to file in lcmap format.
                map_conversion_filename = System.IO.Path.GetTempFileName();
                // The path is stored in map_conversion_filename before the thread starts, so
                // GetConvertedMap points at the file this conversion will create.
                return ConvertSHP(shpFiles, namesOfLayers, typesOfLayers, selectItems, currentCoordinateSystem, map_conversion_filename, filetestform.GetSelectedCoordinateEpsgName(), writer);
            }
            // Returned when the selection form is dismissed with anything other than OK.
            return ConversionResult.Canceled;
        }

        /// <summary>
        /// Parses a map configuration into a MapConversionInfo for one shapefile and starts
        /// conversion through ConvertMap. XML, argument and format errors become
        /// SHPConfigurationMismatch with the full exception text; other exceptions, such as a
        /// missing configuration file, reach the caller.
        /// </summary>
        internal void MapConvert(string shpfile, string configfile)
        {

            MapLayerDefinition newLayers = null;

            XmlReader reader = null;
            try
            {
                // Reset first, so an earlier failure does not remain visible if this parse
                // succeeds.
                map_conversion_result = ConversionResult.OK;
                map_conversion_error = "";

                reader = XmlReader.Create(configfile);
                // A document without nodes skips conversion entirely and leaves the result at OK.
                if (reader.Read())
                {
                    MapConversionInfo mapConversionInfo = new MapConversionInfo();
                    mapConversionInfo.shapefile_name = shpfile;

                    // ReadToFollowing skips any prolog or comments and lands on the first Map
                    // element, so GetAttribute reads from it. A missing attribute makes int.Parse
                    // throw ArgumentNullException, which the filter below catches as an
                    // ArgumentException.
                    reader.ReadToFollowing("Map");

                    // Read the map file verion
                    mapConversionInfo.file_version = int.Parse(reader.GetAttribute("MapVersion"));

                    // Read coordinate system
                    mapConversionInfo.coordinatesystem = ReadInt(reader, "CoordinateSystem");
                    mapConversionInfo.epsg_name = ReadString(reader, "EPSGName");
                    // These two Read calls move the reader past the EPSGName end tag so that
                    // ReadSubtree starts at the following node. The loop treats each such subtree
                    // as one layer definition.
                    reader.Read();
                    reader.Read();

                    // Handle the layer inside the map
                    XmlReader subreader = null;
                    try
                    {
                        // A subtree reader confines each layer's parsing, so ReadToFollowing calls
                        // inside it cannot run into the next layer's elements.
                        subreader = reader.ReadSubtree();
                        while (subreader != null)
                        {
                            // The definition is added before its fields are read, so a layer that
                            // fails half-way is already in the list when the exception ends
                            // parsing; conversion does not run in that case.
                            newLayers = new MapLayerDefinition();
                            mapConversionInfo.layerInfo.Add(newLayers);

                            //
                            //   Layer definition
                            //

                            // Layer name
                            newLayers.layer_name = ReadString(subreader, "Name");

                            // Layer id
                            newLayers.layer_id = ReadString(subreader, "ID");

                            // Layer type
                            subreader.ReadToFollowing("Type");
                            // Case-insensitive parse; an unknown type name throws
                            // ArgumentException, which is reported below as a configuration
                            // mismatch.
                            newLayers.layer_type = (MapLayer.LayerType)System.Enum.Parse(typeof(MapLayer.LayerType), subreader.ReadString(), true);

                            // Layer input coordinate character encoding
                            newLayers.encoding = GetEncodingFromString(ReadString(subreader, "Encoding"));
                            // Steps off the Encoding content so the ReadToFollowing calls below
                            // search from the next node.
                            subreader.Read();

                            // Layer attributes
                            if (newLayers.layer_type == MapLayer.LayerType.Background)
                            {
                                // Each known type looks for its own attribute element. If the
                                // element is absent, ReadToFollowing reaches the end of the
                                // subtree, the node is no longer an Element, and layerInfo stays
                                // unset.
                                subreader.ReadToFollowing("Background");
                                if (subreader.NodeType == XmlNodeType.Element)
                                {
                                    ReadBackground(subreader, newLayers);
                                }
                            }
                            else if (newLayers.layer_type == MapLayer.LayerType.River || newLayers.layer_type == MapLayer.LayerType.Road)
                            {
                                subreader.ReadToFollowing("Line");
                                if (subreader.NodeType == XmlNodeType.Element)
                                {
                                    ReadLine(subreader, newLayers);
                                }
                            }
                            else if (newLayers.layer_type == MapLayer.LayerType.Land || newLayers.layer_type == MapLayer.LayerType.Lake)
                            {
                                subreader.ReadToFollowing("Area");
                                if (subreader.NodeType == XmlNodeType.Element)
                                {
                                    ReadArea(subreader, newLayers);
                                }
                            }
                            else
                            {
                                // For other layer types the next element found decides the reader.
                                // The order of the name tests matters: a name containing "Area"
                                // wins over "Line" and "Background".
                                while (subreader.NodeType != XmlNodeType.Element && subreader.NodeType != XmlNodeType.None)
                                {
                                    subreader.Read();
                                }

                                if (subreader.Name.Contains("Area"))
                                {
                                    ReadArea(subreader, newLayers);
                                }
                                else if (subreader.Name.Contains("Line"))
                                {
                                    ReadLine(subreader, newLayers);
                                }
                                else if (subreader.Name.Contains("Background"))
                                {
                                    ReadBackground(subreader, newLayers);
                                }
                            }

                            // After the layer's subtree, the outer reader is advanced to the next
                            // element. Reaching NodeType None means the document has ended and no
                            // more layers follow.
                            subreader.Read();
                            while (reader.NodeType != XmlNodeType.Element && reader.NodeType != XmlNodeType.None)
                            {
                                reader.Read();
                            }

                            if (reader.NodeType == XmlNodeType.None)
                            {
                                break;
                            }

                            // The previous subtree reader is replaced without being closed here;
                            // only the last one is closed in the finally block.
                            subreader = reader.ReadSubtree();
                        }
                    }
                    finally
                    {
                        // Runs even when parsing throws, so the subtree reader open at that moment
                        // is always released.
                        if (subreader != null)
                        {
                            subreader.Close();
                        }
                    }

                    // All done and convert
                    ConvertMap(mapConversionInfo);
                }
            }
            catch (Exception ex) when (ex is XmlException || ex is ArgumentException || ex is FormatException)
            {
                // Uses ToString(), not Message, so the stored text includes the stack trace of the
                // parse error.
                map_conversion_result = ConversionResult.SHPConfigurationMismatch;
                map_conversion_error = ex.ToString();
            }
            finally
            {
                // The reader is closed whether parsing succeeded or failed. XmlReader.Create
                // itself throwing leaves reader null, which this check covers.
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Searches forward for the named element and returns its content as an int; non-numeric
        /// content throws, which MapConvert reports as a configuration mismatch. Because the search
        /// only moves forward, fields must appear in the order they are requested.
        /// </summary>
        private int ReadInt(XmlReader a_reader, string a_read_string)
        {
            a_reader.ReadToFollowing(a_read_string);
            return a_reader.ReadElementContentAsInt();
        }

        /// <summary>
        /// Forward search like ReadInt. ReadString returns the element's text, or an empty string
        /// when the element has no text content.
        /// </summary>
        private string ReadString(XmlReader a_reader, string a_read_string)
        {
            a_reader.ReadToFollowing(a_read_string);
            return a_reader.ReadString();
        }

        /// <summary>
        /// Fills a_layer.layerInfo from the element the reader is currently on. Closing the subtree
        /// reader moves the parent reader to that element's end tag, whatever readInfo consumed.
        /// </summary>
        private static void ReadBackground(XmlReader a_reader, MapLayerDefinition a_layer)
        {
            // The subtree limits readInfo to this one element, so it cannot read into sibling
            // layers.
            XmlReader subreader = a_reader.ReadSubtree();
            BackgroundLayerInfo sli = new BackgroundLayerInfo();
            sli.readInfo(subreader);
            a_layer.layerInfo = sli;
            // Closing the subtree is what moves the parent reader to the element's end tag, which
            // the layer loop relies on before it advances.
            subreader.Close();
        }

        /// <summary>
        /// Same pattern as ReadBackground, with a LineLayerInfo; MapConvert uses it for River and
        /// Road layers and for unknown types whose element name contains "Line".
        /// </summary>
        private static void ReadLine(XmlReader a_reader, MapLayerDefinition a_layer)
        {
            XmlReader subreader = a_reader.ReadSubtree();
            LineLayerInfo sli = new LineLayerInfo();
            sli.readInfo(subreader);
            a_layer.layerInfo = sli;
            subreader.Close();
        }

        /// <summary>
        /// Same pattern as ReadBackground, with an AreaLayerInfo; MapConvert uses it for Land and
        /// Lake layers and for unknown types whose element name contains "Area".
        /// </summary>
        private static void ReadArea(XmlReader a_reader, MapLayerDefinition a_layer)
        {
            XmlReader subreader = a_reader.ReadSubtree();
            AreaLayerInfo sli = new AreaLayerInfo();
            sli.readInfo(subreader);
            a_layer.layerInfo = sli;
            subreader.Close();
        }

        private void ConvertMap(MapConversionInfo a_mapinfo)
        {
            // The ParameterizedThreadStart overload MapConvert(object) receives the
            // MapConversionInfo as its argument and does the actual conversion.
            Thread convert = new Thread(new ParameterizedThreadStart(MapConvert));
            convert.Start(a_mapinfo);
            // Joining blocks the calling thread, often the UI thread, for the whole conversion,
            // including any message boxes the worker shows.
            if (this.convert_map_synchronous)
            {
                convert.Join();
            }

        }

        /// <summary>
        /// Maps an encoding name to an Encoding by substring tests, so "UTF8", "utf-8-UTF8" or
        /// "MyUTF8" all match UTF8. Test order matters: "BigEndianUnicode" is tested before
        /// "Unicode" because it contains that word, and any unmatched text falls back to
        /// Encoding.Default.
        /// </summary>
        private System.Text.Encoding GetEncodingFromString(string a_encoding_string)
        {
            if (a_encoding_string.Contains("ASCII"))
            {
                return System.Text.Encoding.ASCII;
            }
            else if (a_encoding_string.Contains("BigEndianUnicode"))
            {
                return System.Text.Encoding.BigEndianUnicode;
            }
            else if (a_encoding_string.Contains("Default"))
            {
                return System.Text.Encoding.Default;
            }
            else if (a_encoding_string.Contains("Unicode"))
            {
                return System.Text.Encoding.Unicode;
            }
            else if (a_encoding_string.Contains("UTF32"))
            {
                return System.Text.Encoding.UTF32;
            }
            else if (a_encoding_string.Contains("UTF7"))
            {
                return System.Text.Encoding.UTF7;
            }
            else if (a_encoding_string.Contains("UTF8"))
            {
                return System.Text.Encoding.UTF8;
            }
            // Fallback for unmatched names, for example "Latin1" or an empty string.
            return System.Text.Encoding.Default;
        }

        #region Asynchronious conversion

        /// <summary>
        /// Conversion multithread delegate
        /// </summary>
        private struct ShpToLcmapConverterThreadInfo
        {
            /// <summary>
            /// A thread start delegate takes a single object, so ConvertSHP(string[] ...) bundles
            /// its arguments here. The struct is boxed by Thread.Start and unboxed in
            /// ConvertSHP(object). The three arrays are parallel, indexed by layer.
            /// </summary>
            public string[] shpFiles;
            public string[] namesOfLayers;
            public MapLayer.LayerType[] typesOfLayers;
            public int epsg;
            public string fileName;
            public String epsg_name;
            public System.Xml.XmlWriter writer;
        };

        /// <summary>
        /// Map layer subtype.
        /// </summary>
        [Description("Map layer subtype.")]
        internal enum LayerSubtype
        {
            /// <summary>
            /// Point data.
            /// </summary>
            [Description("Point data.")]
            Point = 0,
            /// <summary>
            /// Line data.
            /// </summary>
            [Description("Line data.")]
            Line = 1,
            /// <summary>
            /// Area data.
            /// </summary>
            [Description("Area data.")]
            Area = 2
        }

        /// <summary>
        /// Map conversion progress indication.
        /// </summary>
        [Description("Map conversion progress indication.")]
        public enum ConversionProgress
        {
            /// <summary>
            /// Map conversion is running.
            /// </summary>
            [Description("Map conversion is running.")]
            Running,
            /// <summary>
            /// Map conversion is done.
            /// </summary>
            [Description("Map conversion is done.")]
            Done
        }

        /// <summary>
        /// Map conversion result.
        /// </summary>
        [Description("Map conversion result.")]
        public enum ConversionResult
        {
            /// <summary>
            /// OK.
            /// </summary>
            [Description("OK.")]
            OK,
            /// <summary>
            /// Canceled by user from wizard.
            /// </summary>
            [Description("Canceled by user from wizard.")]
            Canceled,
            /// <summary>
            /// Invalid layer index.
            /// </summary>
            [Description("Invalid layer index.")]
            InvalidLayerIndex, // Invalid link with layers (user may defined link to non-existing layer)
            /// <summary>
            /// SHP file not found.
            /// </summary>
            [Description("SHP file not found.")]
            SHPFileNotFound, // Selected SHP file cannot be found
            /// <summary>
            /// XML configuration file not found.
            /// </summary>
            [Description("XML configuration file not found.")]
            ConfigurationFileNotFound, // XML configuration file based on shp not found
            /// <summary>
            /// SHP file empty.
            /// </summary>
            [Description("SHP file empty.")]
            SHPFileEmpty, // Opened SHP file empty
            /// <summary>
            /// SHP file content and XML configuration file does not match.
            /// </summary>
            [Description("SHP file content and XML configuration file does not match.")]
            SHPConfigurationMismatch, // SHP-XML files don't match
            /// <summary>
            /// Unauthorized access.
            /// </summary>
            [Description("Unauthorized access.")]
            SHPUnauthorizedAccess, // Saving is not allowed
            /// <summary>
            /// Access limited to file.
            /// </summary>
            [Description("Access limited to file.")]
            SHPAccessLimited, // Saving is not allowed for some reason
            /// <summary>
            /// User has not selected any files from file selection dialog.
            /// </summary>
            [Description("User has not selected any files from file selection dialog.")]
            NoSelectedFiles, // There were no selected files
            /// <summary>
            /// Map file not compatible with this version of control.
            /// </summary>
            [Description("Map file not compatible with this version of control.")]
            FileVersionNotSupported
        }

        /// <summary>
        /// Delegate used to progress convertion method for external use of MapConverter
        /// </summary>
        /// <param name="progress">Completed progress</param>
        /// <param name="i">Amount of completed progress</param>
        public delegate void ConversionStateChangedHandler(ConversionProgress progress, int i);

        /// <summary>
        /// Packs the arguments into ShpToLcmapConverterThreadInfo and runs ConvertSHP(object) on a
        /// new thread. It returns OK whenever the thread starts; failures surface through
        /// map_conversion_result and the Done event, not through the return value.
        /// </summary>
        private ConversionResult ConvertSHP(string[] a_shpfiles, string[] a_layerNames, MapLayer.LayerType[] a_layerTypes, PointDouble2D[] a_points, int epsg, string a_filename, String epsg_name, XmlWriter writer)
        {
            ShpToLcmapConverterThreadInfo cshc = default(ShpToLcmapConverterThreadInfo);
            cshc.shpFiles = a_shpfiles;
            cshc.namesOfLayers = a_layerNames;
            cshc.typesOfLayers = a_layerTypes;
            cshc.epsg = epsg;
            cshc.fileName = a_filename;
            cshc.epsg_name = epsg_name;
            cshc.writer = writer;
            // The overload taking object is chosen because it matches ParameterizedThreadStart.
            Thread convert = new Thread(new ParameterizedThreadStart(ConvertSHP));
            convert.Start(cshc);
            if (this.convert_map_synchronous)
            {
                convert.Join();
            }

            return ConversionResult.OK;
        }

        /// <summary>
        /// Shp file conversion thread run method in one file output
        /// </summary>
		/// <param name="o">ShpToLcmapConverterThreadInfo object</param>
        private void ConvertSHP(object o)
        {
            ShpConverter scon = null;
            try
            {
                // The unbox must match the exact struct type boxed by ConvertSHP(string[] ...);
                // any other argument throws InvalidCastException, which the catch below handles.
                ShpToLcmapConverterThreadInfo cst = (ShpToLcmapConverterThreadInfo)o;

                scon = new ShpConverter();
                // ShpConverter gets the same XmlWriter that already holds the Map header, and the
                // writer is closed only after serialization so that whatever init writes is
                // flushed.
                scon.init(cst.shpFiles, cst.namesOfLayers, cst.typesOfLayers, null, cst.epsg, cst.writer);

                // Report running
                if (map_conversion_event != null)
                {
                    // Running is raised with amount 0 before serialization; later Running events
                    // come from the triangulator with the triangle count.
                    map_conversion_event(ConversionProgress.Running, 0);
                }

                ConvertSHP(scon, cst.fileName, cst.epsg_name);
                if (cst.writer != null)
                {
                    // Closing the writer also closes the open Map element of the configuration
                    // document.
                    cst.writer.Close();
                }

                // Report done
                if (map_conversion_event != null)
                {
                    map_conversion_event(ConversionProgress.Done, 0);
                }
            }
            catch (Exception e)
            {
                // Shown from the worker thread. In this path the result fields are not set, so
                // they keep whatever the inner ConvertSHP last stored, or their earlier value if
                // failure came first.
                System.Windows.Forms.MessageBox.Show("A fatal unknown error occured: " + e.Message, "MapConverter.ConvertSHP");

                if (scon.filestreams != null)
                {
                    scon.filestreams.Close();
                }

                // Report done
                if (map_conversion_event != null)
                {
                    // Done is raised on both success and failure, so listeners must read
                    // map_conversion_result to tell them apart.
                    map_conversion_event(ConversionProgress.Done, 0);
                }
            }

        }

        /// <summary>
        /// Shp file conversion thread run method in one file output
        /// </summary>
		/// <param name="a_object">MapConversionInfo object</param>
        private void MapConvert(object a_object)
        {
            try
            {
                // Runs on the worker thread started by ConvertMap. Unlike the other thread method,
                // a failure here is recorded in the result fields instead of being shown in a
                // message box.
                MapConversionInfo cst = (MapConversionInfo)a_object;

                ShpConverter scon = new ShpConverter();
                map_conversion_result = ConversionResult.OK;
                map_conversion_error = "";
                // init returning false means the shapefile gave nothing to convert; no event is
                // raised in that case.
                if (!scon.init(cst))
                {
                    map_conversion_result = ConversionResult.SHPFileEmpty;
                    map_conversion_error = "";
                }
                else
                {
                    // Report running
                    if (map_conversion_event != null)
                    {
                        map_conversion_event(ConversionProgress.Running, 0);
                    }

                    // Every run writes to a new temporary file, replacing any path stored earlier
                    // in map_conversion_filename.
                    map_conversion_filename = System.IO.Path.GetTempFileName();
                    ConvertSHP(scon, map_conversion_filename, cst.epsg_name);

                    // Report done
                    if (map_conversion_event != null)
                    {
                        map_conversion_event(ConversionProgress.Done, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including those from ShpConverter.init, is recorded as a
                // configuration mismatch with only the exception message.
                map_conversion_result = ConversionResult.SHPConfigurationMismatch;
                map_conversion_error = ex.Message;

                // Report done
                if (map_conversion_event != null)
                {
                    map_conversion_event(ConversionProgress.Done, 0);
                }
            }
        }

        /// <summary>
        /// Shp file conversion thread run method in multi file output
        /// </summary>
        /// <param name="a_scon">Shp converter object</param>
        /// <param name="a_filename">File where the converted data is saved</param>
        /// <param name="a_epsgName">Epsg name written to the converted file</param>
        private void ConvertSHP(ShpConverter a_scon, string a_filename, string a_epsgName)
        {
            // The per-layer arrays from ShpConverter are parallel: index i in each refers to the
            // same layer. Each layer may hold points, polylines or polygons.
            ShpConverter.PointEntity[][] mentities = a_scon.m_points;
            ShpConverter.PolygonEntity[][] polygonConverter = a_scon.m_polygons;
            ShpConverter.PolylineEntity[][] polylineConverter = a_scon.m_polylines;
            MapLayer.LayerType[] types = a_scon.m_layerTypes;
            string[] layerAttributes = a_scon.m_layerAttributeNames;

            // With no data of any kind, the empty state is stored and nothing is written.
            if (polygonConverter == null && mentities == null && polylineConverter == null)
            {
                map_conversion_result = ConversionResult.SHPFileEmpty;
                map_conversion_error = "";
                return;
            }

            // The layer count comes from the polygon array, and the other arrays are indexed with
            // the same range.
            int shpCount = polygonConverter.Length;

            // There can be skipped shapefiles, because coordinates are outside the selected area
            int conversionCount = 0;
            // nullLayers marks layers with no entities of any kind. They are left out of the file,
            // and conversionCount, which is written as the layer count, includes only the rest.
            bool[] nullLayers = new bool[shpCount];
            for (int c = 0; c < shpCount; c++)
            {
                nullLayers[c] = false;
                // Points are checked before polylines and polylines before polygons. A layer
                // holding both 3 points and 5 polygons counts once and, below, only its points are
                // written.
                if ((mentities[c] != null && 0 < mentities[c].Length))
                {
                    conversionCount++;
                }
                else if (polylineConverter[c] != null && 0 < polylineConverter[c].Length)
                {
                    conversionCount++;
                }
                else if (polygonConverter[c] != null && 0 < polygonConverter[c].Length)
                {
                    conversionCount++;
                }
                else
                {
                    nullLayers[c] = true;
                }
            }

            // Every layer was empty, for example because all coordinates lay outside the selected
            // area. Nothing is written and no exception is raised.
            if (conversionCount == 0)
            {
                map_conversion_result = ConversionResult.SHPFileEmpty;
                map_conversion_error = "No conversion because selected area does not contain any layer entities!";
                return;
            }

            // Resetting the counter and time stamp here makes progress amounts count triangles for
            // this map only, and delays the first throttled report by half a second.
            map_conversion_counter = 0;
            map_conversion_timelog = System.DateTime.Now.Ticks;

            byte[] compressedData = null;
            int uncompressedDataLength = 0;
            System.Windows.Forms.OpenFileDialog saveFileDialog;
            try
            {
                //** SERIALIZE SHAPE DATA **//
                MemoryStream shapefileStream = new MemoryStream();
                // Layout of the uncompressed data: four doubles for the bounds (latitude max and
                // min, longitude max and min), then an Int32 layer count, then for each non-empty
                // layer its attribute name, Int32 layer type, Int32 subtype (0 point, 1 line, 2
                // area, matching LayerSubtype), an entity count and the entities. Strings use
                // BinaryWriter's length-prefixed form.
                BinaryWriter shapefileWriter = new BinaryWriter(shapefileStream);

                // Coordinate system information
                shapefileWriter.Write(a_scon.m_latitudeMax);
                shapefileWriter.Write(a_scon.m_latitudeMin);
                shapefileWriter.Write(a_scon.m_longitudeMax);
                shapefileWriter.Write(a_scon.m_longitudeMin);
                // This must equal the number of layer records written by the loop, which is why
                // empty layers are skipped below by the same test that counted them.
                shapefileWriter.Write(conversionCount);
                for (Int32 i = 0; i < shpCount; ++i)
                {
                    if (!nullLayers[i])
                    {
                        // Only the first non-empty kind, in the same order as the counting loop,
                        // is written for a layer, keeping each record's subtype consistent with
                        // its content.
                        shapefileWriter.Write(layerAttributes[i]);
                        shapefileWriter.Write((Int32)types[i]);

                        if ((mentities[i] != null && 0 < mentities[i].Length))
                        {
                            //
                            // Points
                            //

                            shapefileWriter.Write(0);

                            // Write entity count
                            Int32 entityCount = mentities[i].Length;
                            // Point record: entity name, display name, UInt32 colour class, float
                            // X and Y, attribute count, then name/value string pairs.
                            shapefileWriter.Write(entityCount);
                            // Negative indices mean the shapefile has no such attribute; the name
                            // is then empty and the colour class 0.
                            Int32 colorClassIdx = a_scon.m_colorClassAttributeIndices[i];
                            Int32 nameIdx = a_scon.m_nameAttributeIndices[i];
                            for (Int32 c = 0; c < entityCount; c++)
                            {
                                //
                                // Point data
                                //
                                ShpConverter.PointEntity cae = mentities[i][c];

                                // Entity name
                                shapefileWriter.Write(cae.EntityName);

                                // Point name
                                string name = "";
                                // The index comes from ShpConverter and is used directly against
                                // each entity's AttributeValues.
                                if (0 <= nameIdx)
                                {
                                    name = cae.AttributeValues[nameIdx];
                                }
                                shapefileWriter.Write(name);

                                // Point color class (LUT index)
                                UInt32 axisColorClass = 0;
                                if (0 <= colorClassIdx)
                                {
                                    double axisColorClassTemp = 0;
                                    // Parsed culture-invariantly with a decimal point and
                                    // thousands separators allowed but no sign: "1,234.7" becomes
                                    // 1234 after truncation, while "-3" or "abc" fail the parse
                                    // and leave 0.
                                    if (Double.TryParse(cae.AttributeValues[colorClassIdx], System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out axisColorClassTemp))
                                    {
                                        // The cast truncates the fraction, so 2.9 becomes colour
                                        // class 2.
                                        axisColorClass = (UInt32)axisColorClassTemp;
                                    }
                                }
                                shapefileWriter.Write(axisColorClass);

                                // Write point
                                shapefileWriter.Write((float)cae.Point.X);
                                // Coordinates are narrowed from double to float, as are all
                                // coordinates in this format.
                                shapefileWriter.Write((float)cae.Point.Y);

                                // Write attribute count...
                                shapefileWriter.Write(cae.Attributes.Count);

                                // ...and attributes
                                for (Int32 j = 0; j < cae.Attributes.Count; ++j)
                                {
                                    shapefileWriter.Write(cae.Attributes[j]);
                                    shapefileWriter.Write(cae.AttributeValues[j]);
                                }
                            }
                        }
                        else if (polylineConverter[i] != null && 0 < polylineConverter[i].Length)
                        {
                            // Polyline record: entity name, four colour components in array order
                            // 0 to 3, the line pattern, then the data written by SavePolyline.
                            shapefileWriter.Write(1);

                            // Write entity count
                            shapefileWriter.Write(polylineConverter[i].Length);

                            for (Int32 j = 0; j < polylineConverter[i].Length; ++j)
                            {
                                ShpConverter.PolylineEntity cae = polylineConverter[i][j];

                                // Entity name
                                shapefileWriter.Write(cae.EntityName);

                                // LColor - r
                                shapefileWriter.Write(cae.PolyLine.Color[0]);

                                // LColor - b
                                shapefileWriter.Write(cae.PolyLine.Color[1]);

                                // LColor - g
                                shapefileWriter.Write(cae.PolyLine.Color[2]);

                                // LColor - a
                                shapefileWriter.Write(cae.PolyLine.Color[3]);

                                // The line pattern is written as its own value with no length
                                // prefix; a reader must know its binary size.
                                shapefileWriter.Write(cae.LinePattern);

                                // Save polyline data
                                SavePolyline(shapefileWriter, cae);
                            }
                        }
                        else if (polygonConverter[i] != null && 0 < polygonConverter[i].Length)
                        {
                            // Polygon record: entity name, four colour components in array order 0
                            // to 3, then the data written by SavePolygon.
                            shapefileWriter.Write(2);

                            // Write entity count
                            shapefileWriter.Write(polygonConverter[i].Length);

                            for (Int32 j = 0; j < polygonConverter[i].Length; ++j)
                            {
                                ShpConverter.PolygonEntity cae = polygonConverter[i][j];

                                // Entity name
                                shapefileWriter.Write(cae.EntityName);

                                // Color - r
                                shapefileWriter.Write(cae.Polygon.Color[0]);

                                // Color - b
                                shapefileWriter.Write(cae.Polygon.Color[1]);

                                // Color - g
                                shapefileWriter.Write(cae.Polygon.Color[2]);

                                // Color - a
                                shapefileWriter.Write(cae.Polygon.Color[3]);

                                // Save polygon data
                                SavePolygon(shapefileWriter, cae);
                            }
                        }
                    }
                }

                // Get byte array
                shapefileStream.Position = 0;
                // The stream is rewound and copied into an array of exactly its length, which
                // becomes the deflate input and the uncompressed length stored in the header.
                byte[] shapefileData = new byte[shapefileStream.Length];
                shapefileStream.Read(shapefileData, 0, (int)shapefileStream.Length);
                shapefileStream.Close();
                shapefileWriter.Close();

                // Compress object data
                MemoryStream compressedDataStream = new MemoryStream();
                // leaveOpen is true so that closing the DeflateStream, which flushes the final
                // compressed block, does not dispose the MemoryStream still needed below.
                DeflateStream compressionStream = new DeflateStream(compressedDataStream, CompressionMode.Compress, true);
                compressionStream.Write(shapefileData, 0, shapefileData.Length);
                // Must come before the length is read; until Close, part of the compressed output
                // can still be held inside the DeflateStream.
                compressionStream.Close();

                // Data
                compressedData = new byte[compressedDataStream.Length];
                compressedDataStream.Position = 0;
                // Copies the complete compressed output; together with uncompressedDataLength it
                // is everything SaveFile needs.
                compressedDataStream.Read(compressedData, 0, (int)compressedDataStream.Length);
                // Data length
                uncompressedDataLength = shapefileData.Length;

                // Save data to file
                SaveFile(a_filename, compressedData, a_epsgName, uncompressedDataLength);

                // Overwrites any earlier state only after SaveFile has returned without throwing.
                map_conversion_result = ConversionResult.OK;
                map_conversion_error = "";
            }
            catch (System.Exception ex)
            {
                // Exceptions from serialization, compression or saving all end here. The exception
                // type selects the dialog text and result code.
                System.String caption;
                System.String message;

                // A missing directory and an overly long path both map to SHPFileNotFound, so
                // callers cannot distinguish them by result code.
                if (ex is System.IO.DirectoryNotFoundException)
                {
                    message = "Saving failed: Directory not found.";
                    caption = "Select folder where save file";
                    map_conversion_result = ConversionResult.SHPFileNotFound;
                }
                else if (ex is System.IO.PathTooLongException)
                {
                    message = "Saving failed: File path too long.";
                    caption = "Select folder where save file";
                    map_conversion_result = ConversionResult.SHPFileNotFound;
                }
                else if (ex is System.UnauthorizedAccessException)
                {
                    message = "Saving failed: Unauthorized";
                    caption = "Saving failed";
                    map_conversion_result = ConversionResult.SHPUnauthorizedAccess;
                }
                else
                {
                    message = "Saving failed";
                    caption = "Saving failed: Reason \"" + ex.Message + "\".";
                    map_conversion_result = ConversionResult.SHPAccessLimited;
                }
                map_conversion_error = ex.Message;

                // Compressed data being present means the failure happened in SaveFile, so the
                // user can retry with another path without converting again.
                if (compressedData != null && compressedData.Length > 0 && uncompressedDataLength > 0)
                {
                    // Both the retry prompt and the file dialog run on the worker thread.
                    bool saveAgain = System.Windows.Forms.MessageBox.Show(message, "Saving Failed! " + caption, System.Windows.Forms.MessageBoxButtons.RetryCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Retry;
                    while (saveAgain)
                    {
                        // A new dialog on each attempt. Because CheckFileExists is false, a new
                        // file name can be entered.
                        saveFileDialog = new System.Windows.Forms.OpenFileDialog();
                        saveFileDialog.CheckFileExists = false;
                        if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            try
                            {
                                SaveFile(saveFileDialog.FileName, compressedData, a_epsgName, uncompressedDataLength);
                                map_conversion_result = ConversionResult.OK;
                                map_conversion_error = "";
                                saveAgain = false;
                            }
                            catch (System.Exception ex2)
                            {
                                // A second failure updates the result and asks again, so the loop
                                // keeps going until a save succeeds or the user declines.
                                saveAgain = System.Windows.Forms.MessageBox.Show("Saving failed", "Saving failed: Reason \"" + ex2.Message + "\". Retry and select another path?", System.Windows.Forms.MessageBoxButtons.RetryCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Retry;
                                map_conversion_result = ConversionResult.SHPAccessLimited;
                                map_conversion_error = ex2.Message;
                            }
                        }
                        else
                        {
                            // Declining the file dialog ends the loop as Canceled, replacing the
                            // earlier failure code.
                            map_conversion_result = ConversionResult.Canceled;
                            map_conversion_error = "";
                            saveAgain = false;
                        }
                    }
                }
                else
                {
                    // No data was ready to save, so the failure is reported as SHPFileEmpty, while
                    // map_conversion_error keeps the exception message.
                    System.Windows.Forms.MessageBox.Show("No data was selected for saving, or all selected data lies outside of boundaries", "Saving failed: " + ex.Message);
                    map_conversion_result = ConversionResult.SHPFileEmpty;
                }
            }
        }

        /// <summary>
        /// Save converted map header.
        /// </summary>
        /// <param name="a_path">Save path</param>
        /// <param name="data">Map data</param>
        /// <param name="epsg_name">User defined epsg string</param>
        /// <param name="uncompressedDataLenght">Data lenght before compression</param>
        private void SaveFile(String a_path, byte[] data, String epsg_name, int uncompressedDataLenght)
        {
            // File.Create truncates an existing file at this path.
            Stream file_stream = System.IO.File.Create(a_path);
            BinaryWriter binary_writer = new System.IO.BinaryWriter(file_stream);

            // File version
            int file_version = 1;
            // Header, in order: Int32 file version 1, a fixed string from StringTable, the
            // length-prefixed EPSG name, and the Int32 uncompressed length. The raw deflate bytes
            // follow to the end of the file.
            binary_writer.Write(file_version);

            // This entry is written between the version and the EPSG name on every save, so a
            // reader must consume it to reach the fields after it.
            binary_writer.Write(StringTable.Get(32892));
            // Full epsg name
            binary_writer.Write(epsg_name);

            // Uncompressed data lenght
            binary_writer.Write(uncompressedDataLenght);

            // Written through the underlying stream after the header. BinaryWriter has already
            // passed the header bytes to the same stream, so the data follows them in order.
            file_stream.Write(data, 0, data.Length);

            // Closing the FileStream before the BinaryWriter leaves the writer closing a stream
            // that is already closed.
            file_stream.Close();
            binary_writer.Close();
        }

        /// <summary>
        /// Save polyline data
        /// </summary>
        /// <param name="bw">BinaryWriter</param>
        /// <param name="cws">Polyline data</param>
		private void SavePolyline(BinaryWriter bw, ShpConverter.PolylineEntity cws)
        {
            // PolyLine
            ShpConverter.PolylineShape p = cws.PolyLine;

            // Lines count
            int c = p.Count;
            // Polyline data: Int32 part count and Int32 attribute count, then for each part a
            // point count and float X/Y pairs, then name/value attribute pairs. The attribute
            // count is written before the points, although the pairs follow them.
            PointDouble2D[][] pdArrays = new PointDouble2D[c][];

            // Write line count
            bw.Write(c);

            // Write attribute count
            bw.Write(cws.Attributes.Count);

            // CleanPoints
            for (Int32 i = 0; i < c; ++i)
            {
                PointDouble2D[] ca = p.Points[i];
                // Consecutive duplicate points are removed before writing; parts with fewer than
                // three points are kept as they are.
                pdArrays[i] = CleanPointData(ca);
            }

            // Write points
            for (Int32 n = 0; n < c; ++n)
            {
                Int32 ccount = 0;
                if (pdArrays[n] != null)
                {
                    ccount = pdArrays[n].Length;
                }
                // A null part is written as count 0 with no coordinates, so readers still see one
                // count per part.
                bw.Write(ccount);
                for (Int32 i = 0; i < ccount; ++i)
                {
                    bw.Write((float)pdArrays[n][i].X);
                    bw.Write((float)pdArrays[n][i].Y);
                }
            }

            // Write attributes
            for (Int32 i = 0; i < cws.Attributes.Count; ++i)
            {
                // Name and value are written in pairs, so AttributeValues must have at least as
                // many entries as Attributes.
                bw.Write(cws.Attributes[i]);
                bw.Write(cws.AttributeValues[i]);
            }
        }

        /// <summary>
        /// Save polygon data
        /// </summary>
        /// <param name="bw">BinaryWriter</param>
        /// <param name="polygon">Polygon data</param>
		private void SavePolygon(BinaryWriter bw, ShpConverter.PolygonEntity polygon)
        {
            // Polygon
            ShpConverter.PolygonShape p = polygon.Polygon;

            // polygon count
            int c = p.Count;
            // One cleaned outline and one triangle list per ring, both indexed by ring number.
            PointDouble2D[][] pdArrays = new PointDouble2D[c][];
            PointDouble2D[][] pdPatternArrays = new PointDouble2D[c][];

            // Write polygon count
            bw.Write(c);

            // Marker position for the whole entity. It is taken from the ring with the largest
            // bounding-box area.
            PointDouble2D point_center_of_gravity = new PointDouble2D(0, 0);
            double x = 0;
            double y = 0;
            // Starts at Double.MinValue, so the first ring always sets the marker, even one with
            // zero area.
            double polygon_visualization_idx_max = Double.MinValue;
            System.Collections.Generic.List<Int32> marks = new System.Collections.Generic.List<System.Int32>();

            // CleanPoints
            for (Int32 n = 0; n < c; ++n)
            {
                // Get center_of_gravity for polygon markers in overview of whole planet
                double xmin = Double.MaxValue;
                double xmax = Double.MinValue;
                double ymin = Double.MaxValue;
                double ymax = Double.MinValue;
                // p.Points must hold at least Count rings and none of them null, because its
                // Length is read unguarded.
                PointDouble2D[] ca = p.Points[n];
                int pl = ca.Length;
                // Bounding box of the raw ring. Example: points (10,0), (20,4), (12,3) give x 10
                // to 20 and y 0 to 4, an area of 40.
                for (int i = pl - 1; 0 <= i; --i)
                {
                    x = ca[i].X;
                    y = ca[i].Y;
                    if (x < xmin)
                    {
                        xmin = x;
                    }
                    if (y < ymin)
                    {
                        ymin = y;
                    }
                    if (xmax < x)
                    {
                        xmax = x;
                    }
                    if (ymax < y)
                    {
                        ymax = y;
                    }
                }

                // Best polygon that contains mark location
                if (polygon_visualization_idx_max < Math.Abs((xmax - xmin) * (ymax - ymin)))
                {
                    // Only a ring whose box is strictly larger than the best so far replaces the
                    // marker, so on equal sizes the earlier ring wins.
                    point_center_of_gravity = ChartTools.CalcPolygonCenterOfGravity(ca);
                    // A centre of gravity of exactly (0,0) is treated as a failed calculation and
                    // replaced by the box centre; the box above gives (15, 2).
                    if (point_center_of_gravity.X == 0 && point_center_of_gravity.Y == 0)
                    {
                        point_center_of_gravity = new PointDouble2D((xmax + xmin) / 2.0, (ymax + ymin) / 2.0);
                    }
                    polygon_visualization_idx_max = Math.Abs((xmax - xmin) * (ymax - ymin));
                }

                // Clean points
                ca = CleanPointData(ca);
                // The cleaned ring is both written out and triangulated, so the outline and its
                // triangles come from the same points.
                pdArrays[n] = ca;

                // Get pattern
                System.Collections.Generic.List<PointDouble2D> pattern_points = new System.Collections.Generic.List<PointDouble2D>(Math.Max(pl - 2, 3));
                // Triangulate the polygon
                bool reverse_order = false;
                // Appends three points per triangle to pattern_points. reverse_order reports the
                // ring's original winding: true when its signed area is positive.
                PolygonTriangulator_CY(ca, pattern_points, out reverse_order);
                // Polygon winding order indicates visualization trueColor
                if (reverse_order)
                {
                    // Ring indices with a positive signed area are collected and written after the
                    // patterns as the mark list.
                    marks.Add(n);
                }

                // Pattern
                pdPatternArrays[n] = pattern_points.ToArray();
            }

			// Write mark count
			bw.Write(marks.Count);

            // Write attribute count
            bw.Write(polygon.Attributes.Count);

            // Marker position
            if (polygon.EntityName == StringTable.Get(32899))
            {
                // For five entity names looked up in StringTable, a fixed marker position is
                // written instead of the computed one.
                bw.Write(8.5f);
                bw.Write(61.5f);
            }
            else if (polygon.EntityName == StringTable.Get(32912))
            {
                bw.Write(102.5f);
                bw.Write(20f);
            }
            else if (polygon.EntityName == StringTable.Get(32921))
            {
                bw.Write(105f);
                bw.Write(21.8f);
            }
            else if (polygon.EntityName == StringTable.Get(32936))
            {
                bw.Write(17f);
                bw.Write(45.6f);
            }
            else if (polygon.EntityName == StringTable.Get(32951))
            {
                bw.Write(34.8f);
                bw.Write(31.1f);
            }
            else
            {
                // Default case: the centre of gravity or box centre from the largest ring,
                // narrowed to float.
                bw.Write((float)point_center_of_gravity.X);
                bw.Write((float)point_center_of_gravity.Y);
            }

			// Write points
            for (Int32 n = 0; n < c; ++n)
            {
                // Outline section: for each ring, a point count and float X/Y pairs, with null
                // rings written as count 0.
                Int32 ccount = 0;
                if (pdArrays[n] != null)
                {
                    ccount = pdArrays[n].Length;
                }
                bw.Write(ccount);
                for (Int32 i = 0; i < ccount; ++i)
                {
                    bw.Write((float)pdArrays[n][i].X);
                    bw.Write((float)pdArrays[n][i].Y);
                }
            }

            // Write patterns
            for (Int32 n = 0; n < c; ++n)
            {
                Int32 ccount = 0;
                if (pdPatternArrays[n] != null)
                {
                    ccount = pdPatternArrays[n].Length;
                }
                // The triangulator emits whole triangles, so the count is divided by 3: 12 stored
                // points give 4 triangles. The points are written only when at least one triangle
                // exists.
                bw.Write(ccount / 3);
                // Skipping the loop for zero triangles means a ring that could not be triangulated
                // is written as a bare 0.
                if (ccount / 3 != 0)
                {
                    for (Int32 i = 0; i < ccount; ++i)
                    {
                        bw.Write((float)pdPatternArrays[n][i].X);
                        bw.Write((float)pdPatternArrays[n][i].Y);
                    }
                }
            }


			// Write mark indices
			for (Int32 i = 0; i < marks.Count; ++i)
			{
				// Mark indices are written after all rings, and their number was written earlier,
				// before the attribute count.
				bw.Write(marks[i]);
			}

			// Write attributes
			for (Int32 i = 0; i < polygon.Attributes.Count; ++i)
            {
                // Polygon attributes close the record, using the attribute count written before
                // the marker position.
                bw.Write(polygon.Attributes[i]);
                bw.Write(polygon.AttributeValues[i]);
            }
        }

        /// <summary>
        /// Clean point data.
        /// Removes duplicated points laying side-by-side to each other in polygons
        /// </summary>
        /// <param name="p">Points</param>
        /// <returns>Cleaned points</returns>
        private PointDouble2D[] CleanPointData(PointDouble2D[] p)
        {
            // Returns the input itself, not a copy, for null or when there are fewer than three
            // points.
            if (p == null)
            {
                return null;
            }
            int cl = p.Length;
            // Arrays of one or two points are returned unchanged, even if their points coincide.
            if (cl < 3)
            {
                return p;
            }
            // Each point is compared with the last kept point, so only adjacent repeats collapse.
            // Example: A,A,B,B,B,C,A becomes A,B,C,A, and the closing A survives because its
            // neighbour is C.
            PointDouble2D[] p2 = new PointDouble2D[cl];
            p2[0] = p[0];
            int j = 0;
            for (Int32 i = 1; i < cl; ++i)
            {
                if ((p2[j].X != p[i].X) || (p2[j].Y != p[i].Y))
                {
                    j += 1;
                    p2[j] = p[i];
                }
            }
            // Trims to the kept count; j is the index of the last kept point, so the length is j +
            // 1.
            System.Array.Resize(ref p2, j + 1);
            return p2;
        }

        /// <summary>
        /// Calculate surface area of polygon
        /// </summary>
        /// <param name="a_points">Polygon coordinate points</param>
        /// <returns>Surface area</returns>
        private double PolygonSurfaceArea(PointDouble2D[] a_points)
        {
            // Shoelace formula giving the signed area: positive for counter-clockwise order with y
            // pointing up. An empty array gives 0.
            int n = a_points.Length;
            double A = 0.0;

            // p trails q by one and starts at the last point, so the closing edge from the last
            // point to the first is included.
            for (int p = n - 1, q = 0; q < n; p = q++)
            {
                A += a_points[p].X * a_points[q].Y - a_points[q].X * a_points[p].Y;
            }
            // The unit square (0,0),(1,0),(1,1),(0,1) sums to 2 and gives +1.0; the same points in
            // reverse order give -1.0.
            return A * 0.5;
        }

        /// <summary>
        /// Inside test for polygon triangulation with 4 points (two triangles)
        /// </summary>
        /// <param name="a_Ax">First x value</param>
        /// <param name="a_Ay">First y value</param>
        /// <param name="a_Bx">Second x value</param>
        /// <param name="a_By">Second y value</param>
        /// <param name="a_Cx">Third x value</param>
        /// <param name="a_Cy">Third y value</param>
        /// <param name="a_Px">Fourth x value</param>
        /// <param name="a_Py">Fourth y value</param>
        /// <returns>TRUE if inside</returns>
        private bool MapPatternInsideTestImprecise(double a_Ax, double a_Ay, double a_Bx, double a_By, double a_Cx, double a_Cy, double a_Px, double a_Py)
        {
            // Tests whether P lies inside or on triangle ABC, which must be in counter-clockwise
            // order, by requiring P to be on the left of or on each edge. Example: A(0,0), B(2,0),
            // C(0,2) and P(0.5,0.5) give cross products 2, 1 and 1, so P is inside.
            double ax = a_Cx - a_Bx;
            double ay = a_Cy - a_By;
            double bx = a_Ax - a_Cx;
            double by = a_Ay - a_Cy;
            double cx = a_Bx - a_Ax;
            double cy = a_By - a_Ay;
            double apx = a_Px - a_Ax;
            double apy = a_Py - a_Ay;
            double bpx = a_Px - a_Bx;
            double bpy = a_Py - a_By;
            double cpx = a_Px - a_Cx;
            double cpy = a_Py - a_Cy;

            // Each product is the cross product of an edge vector with the vector from the edge's
            // start corner to P; a negative value puts P to the right of that edge.
            double aCroBP = ax * bpy - ay * bpx;
            double cCroAP = cx * apy - cy * apx;
            double bCroCP = bx * cpy - by * cpx;

            // Points on an edge or corner give 0 and count as inside, so a vertex lying on a
            // candidate ear's edge blocks that ear.
            return ((aCroBP >= 0.0) && (bCroCP >= 0.0) && (cCroAP >= 0.0));
        }

        /// <summary>
        /// Calculate if polygon has this triangle
        /// </summary>
        /// <param name="a_points">Polygon coordinates</param>
        /// <param name="a_p1">First point</param>
        /// <param name="a_p2">Second point</param>
        /// <param name="a_p3">Third point</param>
        /// <param name="a_n">Count of polygon points</param>
        /// <param name="a_V">Polygon indices</param>
        /// <returns>True if triangle not contains any point from polygon</returns>
        private bool MapPatternSnip(PointDouble2D[] a_points, int a_p1, int a_p2, int a_p3, int a_n, int[] a_V)
        {
            // Index form of the ear test: corners are looked up through a_V and the first a_n
            // entries of a_V are checked for containment.
            double Ax = a_points[a_V[a_p1]].X;
            double Ay = a_points[a_V[a_p1]].Y;

            double Bx = a_points[a_V[a_p2]].X;
            double By = a_points[a_V[a_p2]].Y;

            double Cx = a_points[a_V[a_p3]].X;
            double Cy = a_points[a_V[a_p3]].Y;

            // Twice the signed area of triangle ABC, positive when A, B, C turn counter-clockwise.
            double a = (Bx - Ax) * (Cy - Ay) - (By - Ay) * (Cx - Ax);

            // Double.Epsilon is the smallest positive double, so this rejects zero or negative
            // values: collinear corners or a clockwise (reflex) turn cannot be an ear.
            if (Double.Epsilon > a)
            {
                return false;
            }

            // The ear is valid only if no other vertex lies inside or on the triangle.
            for (int p = 0; p < a_n; p++)
            {
                double Px = a_points[a_V[p]].X;
                double Py = a_points[a_V[p]].Y;

                // Vertices matching a corner by coordinates are skipped, so repeated coordinates
                // elsewhere in the ring do not block the ear.
                if (Px == Ax && Py == Ay)
                    continue;
                if (Px == Bx && Py == By)
                    continue;
                if (Px == Cx && Py == Cy)
                    continue;

                if (MapPatternInsideTestImprecise(Ax, Ay, Bx, By, Cx, Cy, Px, Py))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Calculate if polygon has this triangle
        /// </summary>
        /// <param name="a_points">Polygon coordinates</param>
        /// <param name="a_p1">First point</param>
        /// <param name="a_p2">Second point</param>
        /// <param name="a_p3">Third point</param>
        /// <param name="V">Polygon indices</param>
        /// <returns>True if triangle not contains any point from polygon</returns>
        private bool MapPatternSnip(PointDouble2D[] a_points, LinkedListNode<int> a_p1, LinkedListNode<int> a_p2, LinkedListNode<int> a_p3, LinkedList<int> V)
        {
            // Linked-list form of the ear test used by PolygonTriangulator_CY. V holds the
            // vertices not yet clipped, in counter-clockwise order.
            double Ax = a_points[a_p1.Value].X;
            double Ay = a_points[a_p1.Value].Y;

            double Bx = a_points[a_p2.Value].X;
            double By = a_points[a_p2.Value].Y;

            double Cx = a_points[a_p3.Value].X;
            double Cy = a_points[a_p3.Value].Y;

            // Determinant
            double det = (Bx - Ax) * (Cy - Ay) - (By - Ay) * (Cx - Ax);
            // Same rule as the index form: a determinant that is not positive means a collinear or
            // reflex corner, so no triangle is cut there.
            if (Double.Epsilon > det)
            {
                return false;
            }

            // Scans every remaining vertex, including the three corners, which the coordinate
            // checks below skip.
            LinkedListNode<int> current_point = V.First;
            while (current_point != null)
            {
                double Px = a_points[current_point.Value].X;
                double Py = a_points[current_point.Value].Y;

                // Advances before the continue statements below; otherwise a skipped corner would
                // keep the loop on the same node forever.
                current_point = current_point.Next;

                // Skipping by coordinates also skips any other vertex at a corner's position.
                if (Px == Ax && Py == Ay)
                    continue;
                if (Px == Bx && Py == By)
                    continue;
                if (Px == Cx && Py == Cy)
                    continue;

                if (MapPatternInsideTestImprecise(Ax, Ay, Bx, By, Cx, Cy, Px, Py))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Polygon triangulation
        /// </summary>
        /// <param name="a_points">Polygon coordinate points</param>
        /// <param name="a_shapeTriangles">Polygon points list to get output</param>
        /// <param name="a_isReversed">Reverse order value</param>
        /// <returns>True if triangulation succeeded</returns>
        internal bool PolygonTriangulator_CY(PointDouble2D[] a_points, System.Collections.Generic.List<PointDouble2D> a_shapeTriangles, out bool a_isReversed)
        {
            // Ear-clipping triangulation: repeatedly cuts a convex corner with no other vertex
            // inside, appending its three points to a_shapeTriangles, until three vertices remain.
            // A ring of n points yields n - 2 triangles when no stall occurs; a square gives 2
            // triangles, or 6 points.
            a_isReversed = false;

            /* allocate and initialize list of Vertices in polygon */
            Int32 n = a_points.Length;
            // Fewer than three points give no triangles and a false result; a_isReversed stays
            // false.
            if (n < 3) return false;

            int[] V = new int[n];

            int v;

            /* we want a counter-clockwise polygon in V */
            if (0.0 < PolygonSurfaceArea(a_points))
            {
                // Positive signed area means counter-clockwise input, which is kept in index order
                // and reported through a_isReversed as true.
                a_isReversed = true;
                for (v = 0; v < n; v++)
                    V[v] = v;
            }
            else
            {
                // Clockwise or zero-area input is walked backwards, so the ear tests always see
                // counter-clockwise order.
                for (v = 0; v < n; v++)
                    V[v] = (n - 1) - v;
            }

            /* remove nv-2 Vertices, creating 1 triangle every time */
            int nv = n;
            // Stall guard: if 2 × nv attempts in a row cut no ear, the ring is taken to be
            // non-simple or degenerate. Each cut resets the counter.
            int count = 2 * nv;   /* error detection */

            // A linked list lets clipped vertices be removed in constant time while neighbours
            // stay reachable.
            LinkedList<int> V2 = new LinkedList<int>(V);
            // Starts at the last node so the first triple is last, first, second after the
            // wrap-around below.
            System.Collections.Generic.LinkedListNode<Int32> node_v = V2.Last;
            System.Collections.Generic.LinkedListNode<Int32> node_u = null;
            System.Collections.Generic.LinkedListNode<Int32> node_w = null;
            // Each pass either cuts one ear, reducing nv, or moves the triple one vertex forward.
            while (2 < nv)
            {
                /* if we loop, it is probably a non-simple polygon */
                if (0 >= count--)
                {
                    // Stall handling looks only at the first three or four remaining vertices.
                    node_u = V2.First;
                    node_v = node_u.Next;
                    node_w = node_v.Next;

                    // Three left with first and third coinciding form a flat remainder, treated as
                    // done with no further triangle.
                    if (V2.Count == 3 && a_points[node_u.Value].X == a_points[node_w.Value].X && a_points[node_u.Value].Y == a_points[node_w.Value].Y)
                    {
                        return true;
                    }
                    else if (V2.Count == 4 && a_points[node_u.Value].X == a_points[node_w.Next.Value].X && a_points[node_u.Value].Y == a_points[node_w.Next.Value].Y)
                    {
                        // Four left with the fourth equal to the first close into one triangle,
                        // which is emitted before returning true.
                        a_shapeTriangles.Add(a_points[node_u.Value]);
                        a_shapeTriangles.Add(a_points[node_v.Value]);
                        a_shapeTriangles.Add(a_points[node_w.Value]);
                        return true;
                    }
                    // Any other stall returns false. Triangles found before the stall stay in
                    // a_shapeTriangles.
                    return false;
                }

                /* three consecutive vertices in current polygon, of u,v,w */
                node_u = node_v;
                // Null checks wrap the walk around the list ends, treating it as a ring.
                if (null == node_u) node_u = V2.First;
                node_v = node_u.Next;
                if (null == node_v) node_v = V2.First;
                node_w = node_v.Next;
                if (null == node_w) node_w = V2.First;

                // Tests whether the corner at node_v is an ear against all vertices still in the
                // list.
                bool snip = MapPatternSnip(a_points, node_u, node_v, node_w, V2);

                if (snip)
                {
                    /* output Triangle */
                    a_shapeTriangles.Add(a_points[node_u.Value]);
                    a_shapeTriangles.Add(a_points[node_v.Value]);
                    a_shapeTriangles.Add(a_points[node_w.Value]);

                    /* remove Vertex from polygon */
                    V2.Remove(node_v);
                    // Removing the middle vertex shrinks the polygon by one, and the ear's two
                    // neighbours become adjacent.
                    nv--;

                    /* resest error detection counter */
                    count = 2 * nv;
                    // Progress counts emitted triangles across all polygons of the current
                    // serialization.
                    map_conversion_counter++;
                    // DateTime ticks are 100 ns, so 5,000,000 ticks limits Running reports to
                    // about one every half second; the counter still grows between reports.
                    if ((map_conversion_timelog + 5000000) <= System.DateTime.Now.Ticks && map_conversion_event != null)
                    {
                        // Report running
                        map_conversion_event(ConversionProgress.Running, map_conversion_counter);
                        map_conversion_timelog = System.DateTime.Now.Ticks;
                    }
                    // Setting node_v back to node_u makes the next pass start at the same vertex,
                    // so its new neighbour is tried as an ear right away.
                    node_v = node_u;
                }
            }
            // Reached when three vertices remain; their triangle was already emitted by the last
            // cut.
            return true;
        }

        #endregion

        #endregion
    }
}
