/*
 * Downloads a HERE map-tile metadata XML document, parses its level, cell and area records into
 * lists, and selects the entries that match the tile layer's current zoom and view bounds. V is
 * the entry point. It returns the cached selection when one exists. Otherwise it downloads when
 * the request URI changed or more than 12 hours have passed, parses when any parsed list is empty,
 * and filters through GetVisibleLevels. GetVisibleLevels records the view bounds it used, which T
 * later compares against, and U empties the cached selection so the next V call recomputes it.
 */
using System;
using System.IO;
using System.Xml;
using System.Net;
using System.Collections.Generic;
using System.Drawing;

using Arction.WinForms.Charting.Maps;

namespace A
{
    // Handles HERE services
    class QJ
    {
        public QJ(TileLayer tileLayer)
        {
            this.tileLayer = tileLayer;
        }

        /// <summary>
        /// Returns true only when all four arguments exactly equal the bounds stored by the last
        /// GetVisibleLevels run; before any run the comparison is against the initial field values.
        /// </summary>
        public bool T(double west, double north, double east, double south)
        {
            return west == this.lastWestLon && north == this.lastNorthLat && east == this.lastEastLon && south == this.lastSouthLat;
        }

        /// <summary>
        /// Without this, V keeps returning the same cached list and never re-checks download age or
        /// view bounds.
        /// </summary>
        public void U()
        {
            this.subdomains.Clear();
        }

        public List<NJ> V()
        {
            // A non-empty cache skips download, parsing and filtering. An empty result is never
            // treated as cached, so it is recomputed on every call.
            if (0 < this.subdomains.Count)
                return this.subdomains;

            string requestURI = null;
            // Empty for production; otherwise a fixed prefix placed before api.here.com in the
            // host name.
            string hereMapStagingURL = tileLayer.m_bHEREUseProduction ? "" : "xvyz.";

            if (tileLayer.m_layerType == TileLayer.LayerType.GoogleMap)
            {
                requestURI = string.Format("http://1.{0}api.here.com/maptiler/2.1/metadatainfo/newest/normal.day.xml?app_id={1}&app_code={2}",
                    hereMapStagingURL, tileLayer.m_strHEREAppID, tileLayer.m_strHEREAppCode);
            }
            else if (tileLayer.m_layerType == TileLayer.LayerType.Satellite)
            {
                requestURI = string.Format("http://mc.1.{0}api.here.com/maptiler/2.1/metadatainfo/newest/satellite.day.xml?app_id={1}&app_code={2}",
                    hereMapStagingURL, tileLayer.m_strHEREAppID, tileLayer.m_strHEREAppCode);
            }
            else
            {
                return this.subdomains;
            }

            // lastDownloadTime starts at construction, so on the first call the URI comparison
            // below decides instead.
            TimeSpan xmlDownloadLoadElapsedTimeSpan = new TimeSpan(DateTime.Now.Ticks - lastDownloadTime.Ticks);

            // The first call always downloads because lastRequestURI starts empty and requestURI
            // never is. Later calls download when layer type, staging setting or credentials
            // change the URI, or once more than 12 hours have passed, e.g. 12.5.
            if (lastRequestURI != requestURI || 12 < xmlDownloadLoadElapsedTimeSpan.TotalHours)
            {
                using (var client = new WebClient())
                {
                    // If DownloadData throws, V exits before the time, URI or lists change, so the
                    // next call retries with the old parsed data intact.
                    metadataBytes = client.DownloadData(requestURI);
                }
                // reset time once the download has succeeded
                lastDownloadTime = DateTime.Now;
                lastRequestURI = requestURI;

                this.cells.Clear();
                this.subdomains.Clear();
                this.levels.Clear();
                this.settlements.Clear();
            }

            // Parsing runs when any one of the three lists is empty, including right after a
            // download cleared them.
            if (0 >= this.cells.Count || 0 >= this.levels.Count || 0 >= this.settlements.Count)
            {
                this.ParseMetadata();
            }

            // The caller receives this same list, not a separate one.
            this.subdomains.AddRange(this.GetVisibleLevels());
            return this.subdomains;
        }

        // PRIVATE 
        private TileLayer tileLayer;
        /// <summary>
        /// Parsed records, appended by ParseMetadata and read by GetVisibleLevels and FindCell.
        /// </summary>
        private List<NJ> levels = new List<NJ>(50);
        private List<OJ> cells = new List<OJ>(50);
        private List<PJ> settlements = new List<PJ>(50);
        private List<NJ> subdomains = new List<NJ>();
        private byte [] metadataBytes;

        /// <summary>
        /// Bounds last used by GetVisibleLevels and compared by T; replaced on the first filtering
        /// run.
        /// </summary>
        private double lastWestLon = -180.0;
        private double lastNorthLat = -90.0;
        private double lastEastLon = +180.0;
        private double lastSouthLat = +90.0;

        private string lastRequestURI = "";
        private DateTime lastDownloadTime = DateTime.Now;

        /// <summary>
        /// Reads metadataBytes with one forward-only XmlReader in three passes: levels, then cells,
        /// then areas. Each pass runs inside its own subtree reader, so its loop cannot read past
        /// its element. Since the outer reader only moves forward, the sections must appear in this
        /// order; a missing section is skipped.
        /// </summary>
        private void ParseMetadata()
        {
            using (MemoryStream stream = new MemoryStream(metadataBytes))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.CloseInput = true;
                settings.IgnoreComments = true;
                // Ignoring whitespace lets Read step from an element straight to its next child
                // element, which the checks below depend on.
                settings.IgnoreWhitespace = true;
                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    reader.Read();
                    if (reader.ReadToFollowing("level"))
                    {
                        using (XmlReader levelReader = reader.ReadSubtree())
                        {
                            // The subtree starts at the first level element found; the loop walks
                            // level elements below it, one sibling at a time.
                            bool b = levelReader.ReadToDescendant("level");
                            while(b)
                            {
                                NJ levelInfo = new NJ();
                                if (levelReader.MoveToAttribute("number"))
                                    levelInfo.A = levelReader.ReadContentAsString();

                                // Reading an attribute leaves the reader on the attribute node, so
                                // it must return to the element before advancing into its
                                // children.
                                levelReader.MoveToElement();
                                levelReader.Read();

                                // Children are picked up only in the order pixelSize,
                                // levelMaxDeltaValue, cellSize, because each
                                // ReadElementContentAsString moves past its element and the checks
                                // are not repeated.
                                if (levelReader.NodeType == XmlNodeType.Element && levelReader.LocalName == "pixelSize")
                                    levelInfo.C = levelReader.ReadElementContentAsString();

                                if (levelReader.NodeType == XmlNodeType.Element && levelReader.LocalName == "levelMaxDeltaValue")
                                    levelInfo.F = levelReader.ReadElementContentAsString();

                                if (levelReader.NodeType == XmlNodeType.Element && levelReader.LocalName == "cellSize")
                                    levelInfo.H = levelReader.ReadElementContentAsString();

                                levels.Add(levelInfo);
                                b = levelReader.ReadToNextSibling("level");
                            }
                        }
                    }
                    if (reader.ReadToFollowing("cells"))
                    {
                        using (XmlReader cellReader = reader.ReadSubtree())
                        {
                            bool b = cellReader.ReadToDescendant("cell");
                            while(b)
                            {
                                OJ cellInfo;
                                cellInfo = new OJ();
                                cellInfo.C = new List<RectangleF>();

                                if (cellReader.MoveToAttribute("number"))
                                    cellInfo.A = cellReader.ReadContentAsString();

                                cellReader.MoveToElement();
                                cellReader.Read();

                                // Consecutive geoCoordinates elements are collected; a missing
                                // coordinate attribute leaves that value at 0.
                                while (cellReader.NodeType == XmlNodeType.Element && cellReader.LocalName == "geoCoordinates")
                                {
                                    float west = 0;
                                    float north = 0;
                                    float east = 0;
                                    float south = 0;
                                    if (cellReader.MoveToAttribute("west"))
                                        west = cellReader.ReadContentAsFloat();

                                    if (cellReader.MoveToAttribute("north"))
                                        north = cellReader.ReadContentAsFloat();

                                    if (cellReader.MoveToAttribute("east"))
                                        east = cellReader.ReadContentAsFloat();

                                    if (cellReader.MoveToAttribute("south"))
                                        south = cellReader.ReadContentAsFloat();

                                    // The rectangle uses west and south as its origin. For
                                    // example, west 10, east 12, north 50 and south 48 give width
                                    // 2 and height 2.
                                    cellInfo.C.Add(new RectangleF(west, south, east - west, north - south));
                                    cellReader.MoveToElement();
                                    cellReader.Read();
                                }
                                cells.Add(cellInfo);
                                b = cellReader.ReadToNextSibling("cell");
                            }
                        }
                    }
                    if (reader.ReadToFollowing("areas"))
                    {
                        using (XmlReader settlementsReader = reader.ReadSubtree())
                        {
                            bool b = settlementsReader.ReadToDescendant("area");
                            while(b)
                            {                              
                                // Scans area elements until one whose number attribute is
                                // "settlementsbig".
                                if (settlementsReader.MoveToAttribute("number") && settlementsReader.ReadContentAsString() == "settlementsbig")
                                    break;

                                b = settlementsReader.ReadToNextSibling("area");
                            }
                            settlementsReader.MoveToElement();

                            // Each "no" element gives one record: west into F, east into H, cell
                            // into A and the element text into C.
                            bool b2 = settlementsReader.ReadToDescendant("no");
                            while(b2)
                            {
                                PJ cellInfo = new PJ();
                                if (settlementsReader.MoveToAttribute("west"))
                                    cellInfo.F = settlementsReader.ReadContentAsFloat();

                                if (settlementsReader.MoveToAttribute("east"))
                                    cellInfo.H = settlementsReader.ReadContentAsFloat();

                                if (settlementsReader.MoveToAttribute("cell"))
                                    cellInfo.A = settlementsReader.ReadContentAsString();

                                b2 = settlementsReader.MoveToElement();
                                if (settlementsReader.NodeType == XmlNodeType.Element)
                                    cellInfo.C = settlementsReader.ReadElementContentAsString();

                                settlements.Add(cellInfo);
                                
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Selects levels in three steps: zoom filtering of the settlement records, removal of
        /// entries whose cell is unknown or outside the view, then lookup of level records by the
        /// remaining IDs. cellNumbers and levelIDs are parallel lists, so each removal is done on
        /// both at the same index.
        /// </summary>
        private List<NJ> GetVisibleLevels()
        {
            List<string> cellNumbers = new List<string>(cells.Count);
            List<string> levelIDs = new List<string>(levels.Count);

            int zoomLevel = this.tileLayer.SQB;

            // First get element levelInfoID,  then fill levelInfo
            for (int i = 0; i < settlements.Count; i++)
            {
                // A record qualifies when the zoom lies between F and H inclusive, e.g. F 8, H 12,
                // zoom 10. Only the first record for a given C is kept, with that record's cell.
                if (settlements[i].F <= zoomLevel && zoomLevel <= settlements[i].H && !levelIDs.Contains(settlements[i].C))
                {
                    cellNumbers.Add(settlements[i].A);
                    levelIDs.Add(settlements[i].C);
                }
            }

            // With VSB 10 and XSB 2 the east edge is 12; the north edge is USB and the south edge
            // is USB plus WSB.
            float wLon = (float)this.tileLayer.VSB;
            float nLat = (float)this.tileLayer.USB;
            float eLon = (float)(wLon + this.tileLayer.XSB);
            float sLat = (float)(nLat + this.tileLayer.WSB);

            // Stored before filtering, so T reflects this view even when nothing is selected.
            this.lastWestLon = this.tileLayer.VSB;
            this.lastNorthLat = this.tileLayer.USB;
            this.lastEastLon = this.lastWestLon + this.tileLayer.XSB;
            this.lastSouthLat = this.lastNorthLat + this.tileLayer.WSB;

            RectangleF yardViewRect = new RectangleF(wLon, nLat, eLon - wLon, sLat - nLat);
            for (int i = 0; i < cellNumbers.Count; i++)
            {
                OJ cellInfo = this.FindCell(cellNumbers[i]);
                // No matching cell yields a record with null or empty A. The entry is dropped and
                // i stepped back so the element shifted into this index is still checked.
                if (string.IsNullOrEmpty(cellInfo.A))
                {
                    cellNumbers.RemoveAt(i);
                    levelIDs.RemoveAt(i);
                    i--;
                    continue;
                }

                bool haveCell = false;
                foreach (RectangleF r in cellInfo.C)
                {
                    // A cell is kept when any of its rectangles contains, lies inside or overlaps
                    // the view rectangle.
                    if (yardViewRect.Contains(r) || r.Contains(yardViewRect) || r.IntersectsWith(yardViewRect))
                    {
                        haveCell = true;
                        break;
                    }
                }

                if (!haveCell)
                {
                    cellNumbers.RemoveAt(i);
                    levelIDs.RemoveAt(i);
                    i--;
                }
            }

            // Every level whose C equals a kept ID is added, in ID order; an ID with no matching
            // level adds nothing.
            List<NJ> subdomainsA = new List<NJ>(levelIDs.Count);
            if (0 < levelIDs.Count)
            {
                for(int i = 0; i < levelIDs.Count; i ++)
                {
                    foreach (NJ LevelInfo in levels)
                    {
                        if (LevelInfo.C == levelIDs[i])
                        {
                            subdomainsA.Add(LevelInfo);
                        }
                    }
                }
            }
            return subdomainsA;
        }

        /// <summary>
        /// Linear search on A; the first match wins. With no match a new record is returned instead
        /// of null.
        /// </summary>
        private OJ FindCell(string cellNumber)
        {
            for (int i = 0; i < cells.Count; i++ )
            {
                if(cells[i].A == cellNumber)
                    return cells[i];
            }
            return new OJ();
        }
    }
}
