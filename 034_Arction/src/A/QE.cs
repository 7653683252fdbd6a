using Arction.Wpf.SemibindableCharting.Maps;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
namespace A
{
    internal class QE
    {
        private TileLayer tileLayer;
        /// <summary>
        /// Raw XML bytes from the last download; ParseCopyrights reads them, so V must have
        /// downloaded before any parse.
        /// </summary>
        private byte[] copyrightData;
        private List<NE> copyrights = new List<NE>(50);
        /// <summary>
        /// Entries from region_copyrights; each holds its lang in A and a list of rectangles in C,
        /// looked up by name through FindRegionCopyright.
        /// </summary>
        private List<OE> regionCopyrights = new List<OE>(50);
        /// <summary>
        /// Entries from the Default zoom_copyright group, carrying a zoom range in F..H, a region
        /// name in A and a notice text in C.
        /// </summary>
        private List<PE> zoomCopyrights = new List<PE>(50);
        /// <summary>
        /// Cached result of V; a non-empty list is returned as is until U clears it or a new
        /// download happens.
        /// </summary>
        private List<NE> visibleCopyrights = new List<NE>();
        /// <summary>
        /// View bounds used by the last GetVisibleCopyrights call, starting as the whole -180..180
        /// by -90..90 range.
        /// </summary>
        private double minX = -180.0;
        private double minY = -90.0;
        private double maxX = 180.0;
        private double maxY = 90.0;
        /// <summary>
        /// The empty start value differs from any built URL, so the first V call on a Map or
        /// Satellite layer always downloads.
        /// </summary>
        private string lastUrl = "";
        private DateTime lastDownloadTime = DateTime.Now;
        public QE(TileLayer tileLayer)
        {
            this.tileLayer = tileLayer;
        }

        /// <summary>
        /// Uses exact floating-point equality, so true comes back only for the very values
        /// GetVisibleCopyrights stored; before any computation, (-180, -90, 180, 90) matches.
        /// </summary>
        public bool T(double minX, double minY, double maxX, double maxY)
        {
            return minX == this.minX && minY == this.minY && maxX == this.maxX && maxY == this.maxY;
        }

        /// <summary>
        /// Clearing makes the next V call rebuild the list from the parsed data, without a new
        /// download unless the URL or age check triggers one.
        /// </summary>
        public void U()
        {
            visibleCopyrights.Clear();
        }

        public List<NE> V()
        {
            // An empty list counts as not cached, so a view with no matching notices is recomputed
            // on every call.
            if (0 < visibleCopyrights.Count)
            {
                return visibleCopyrights;
            }
            string url = null;
            // Non-production mode adds a host prefix to the request URL.
            string text = (!this.tileLayer.m_bHEREUseProduction) ? "cit." : "";
            if (this.tileLayer.m_layerType == TileLayer.LayerType.Map)
            {
                url = string.Format("http://{0}base.maps.api.here.com/maptiler/getcopyrightsxml?app_id={1}&app_code={2}&ckv=PExKZtCHn9eI4hgKcwrjiw&xnlp=CL_JSMv3.0.20.1&zoomlevel=10&lat=65.836&lon=23.2245&version=2", text, this.tileLayer.m_strHEREAppID, this.tileLayer.m_strHEREAppCode);
            }
            else if (this.tileLayer.m_layerType == TileLayer.LayerType.Satellite)
            {
                url = string.Format("http://{0}aerial.maps.api.here.com/maptiler/getcopyrightsxml?app_id={1}&app_code={2}&ckv=PExKZtCHn9eI4hgKcwrjiw&xnlp=CL_JSMv3.0.20.1&zoomlevel=10&lat=65.836&lon=23.2245&version=2", text, this.tileLayer.m_strHEREAppID, this.tileLayer.m_strHEREAppCode);
            }
            else
            {
                // Other layer types get no notices and cause no network request; the cached list
                // is returned unchanged.
                return visibleCopyrights;
            }
            // Age of the current download; for example, a download 13 hours ago gives TotalHours
            // 13, which exceeds 12 and triggers a fresh fetch.
            TimeSpan timeSpan = new TimeSpan(DateTime.Now.Ticks - this.lastDownloadTime.Ticks);
            if (this.lastUrl != url || 12 < timeSpan.TotalHours)
            {
                // The time and URL are recorded after the download, so a failed download is
                // retried on the next call.
                using (WebClient webClient = new WebClient())
                {
                    copyrightData = webClient.DownloadData(url);
                }
                this.lastDownloadTime = DateTime.Now;
                this.lastUrl = url;
                // All lists are emptied so the check below reparses the new bytes and the cached
                // result is rebuilt.
                regionCopyrights.Clear();
                visibleCopyrights.Clear();
                copyrights.Clear();
                zoomCopyrights.Clear();
            }
            // Parsing runs when any of the three lists is empty, which includes every call right
            // after a download.
            if (regionCopyrights.Count <= 0 || copyrights.Count <= 0 || zoomCopyrights.Count <= 0)
            {
                ParseCopyrights();
            }
            // Appends to the cache, which is empty here because a non-empty cache returned early.
            visibleCopyrights.AddRange(GetVisibleCopyrights());
            return visibleCopyrights;
        }


        private void ParseCopyrights()
        {
            using (MemoryStream input = new MemoryStream(copyrightData))
            {
                XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
                xmlReaderSettings.CloseInput = true;
                xmlReaderSettings.IgnoreComments = true;
                xmlReaderSettings.IgnoreWhitespace = true;
                using (XmlReader xmlReader = XmlReader.Create(input, xmlReaderSettings))
                {
                    xmlReader.Read();
                    if (xmlReader.ReadToFollowing("copyrights"))
                    {
                        using (XmlReader xmlReader2 = xmlReader.ReadSubtree())
                        {
                            bool flag = xmlReader2.ReadToDescendant("copyright");
                            while (flag)
                            {
                                NE item = default(NE);
                                if (xmlReader2.MoveToAttribute("lang"))
                                {
                                    item.A = xmlReader2.ReadContentAsString();
                                }
                                // Leaves the lang attribute so Read can step into the element's
                                // children.
                                xmlReader2.MoveToElement();
                                // Children are read in the fixed order alt_text, min_level,
                                // max_level; ReadElementContentAsString moves past each one, so
                                // the next check sees the following sibling, and an element out of
                                // this order is not captured.
                                xmlReader2.Read();
                                if (xmlReader2.NodeType == XmlNodeType.Element && xmlReader2.LocalName == "alt_text")
                                {
                                    item.C = xmlReader2.ReadElementContentAsString();
                                }
                                if (xmlReader2.NodeType == XmlNodeType.Element && xmlReader2.LocalName == "min_level")
                                {
                                    item.F = xmlReader2.ReadElementContentAsString();
                                }
                                if (xmlReader2.NodeType == XmlNodeType.Element && xmlReader2.LocalName == "max_level")
                                {
                                    item.H = xmlReader2.ReadElementContentAsString();
                                }
                                copyrights.Add(item);
                                flag = xmlReader2.ReadToNextSibling("copyright");
                            }
                        }
                    }
                    if (xmlReader.ReadToFollowing("region_copyrights"))
                    {
                        using (XmlReader xmlReader3 = xmlReader.ReadSubtree())
                        {
                            bool flag2 = xmlReader3.ReadToDescendant("region_copyright");
                            while (flag2)
                            {
                                OE item2 = default(OE);
                                // Each region entry gets its own rectangle list before its regions
                                // are read.
                                item2.C = new List<RectangleF>();
                                if (xmlReader3.MoveToAttribute("lang"))
                                {
                                    item2.A = xmlReader3.ReadContentAsString();
                                }
                                xmlReader3.MoveToElement();
                                xmlReader3.Read();
                                // Reads consecutive region children; the loop stops at the first
                                // node that is not a region element.
                                while (xmlReader3.NodeType == XmlNodeType.Element && xmlReader3.LocalName == "region")
                                {
                                    // A missing coordinate attribute leaves its value at 0.
                                    float num = 0f;
                                    float num2 = 0f;
                                    float num3 = 0f;
                                    float num4 = 0f;
                                    if (xmlReader3.MoveToAttribute("leftx"))
                                    {
                                        num = xmlReader3.ReadContentAsFloat();
                                    }
                                    if (xmlReader3.MoveToAttribute("topy"))
                                    {
                                        num2 = xmlReader3.ReadContentAsFloat();
                                    }
                                    if (xmlReader3.MoveToAttribute("rightx"))
                                    {
                                        num3 = xmlReader3.ReadContentAsFloat();
                                    }
                                    if (xmlReader3.MoveToAttribute("bottomy"))
                                    {
                                        num4 = xmlReader3.ReadContentAsFloat();
                                    }
                                    // The rectangle starts at (leftx, bottomy) with height topy -
                                    // bottomy; for example, leftx 10, topy 60, rightx 30, bottomy
                                    // 40 gives RectangleF(10, 40, 20, 20).
                                    item2.C.Add(new RectangleF(num, num4, num3 - num, num2 - num4));
                                    xmlReader3.MoveToElement();
                                    xmlReader3.Read();
                                }
                                regionCopyrights.Add(item2);
                                flag2 = xmlReader3.ReadToNextSibling("region_copyright");
                            }
                        }
                    }
                    if (xmlReader.ReadToFollowing("zoom_copyrights"))
                    {
                        using (XmlReader xmlReader4 = xmlReader.ReadSubtree())
                        {
                            bool flag3 = xmlReader4.ReadToDescendant("zoom_copyright");
                            // Skips zoom_copyright groups until one whose lang is Default, leaving
                            // the reader on that group; groups without a lang attribute are
                            // skipped as well.
                            while (flag3)
                            {
                                if (xmlReader4.MoveToAttribute("lang"))
                                {
                                    if (xmlReader4.ReadContentAsString() != "Default")
                                    {
                                        flag3 = xmlReader4.ReadToNextSibling("zoom_copyright");
                                    }
                                    else
                                    {
                                        flag3 = false;
                                    }
                                }
                                else
                                {
                                    flag3 = xmlReader4.ReadToNextSibling("zoom_copyright");
                                }
                            }
                            xmlReader4.MoveToElement();
                            bool flag4 = xmlReader4.ReadToDescendant("copyright");
                            while (flag4)
                            {
                                PE item3 = default(PE);
                                if (xmlReader4.MoveToAttribute("zoom_lvl_min"))
                                {
                                    item3.F = xmlReader4.ReadContentAsFloat();
                                }
                                if (xmlReader4.MoveToAttribute("zoom_lvl_max"))
                                {
                                    item3.H = xmlReader4.ReadContentAsFloat();
                                }
                                if (xmlReader4.MoveToAttribute("region_copyright"))
                                {
                                    item3.A = xmlReader4.ReadContentAsString();
                                }
                                flag4 = xmlReader4.MoveToElement();
                                if (xmlReader4.NodeType == XmlNodeType.Element)
                                {
                                    item3.C = xmlReader4.ReadElementContentAsString();
                                }
                                zoomCopyrights.Add(item3);
                            }
                        }
                    }
                }
            }
        }

        private List<NE> GetVisibleCopyrights()
        {
            // list and list2 stay index-aligned: list holds region names and list2 the matching
            // notice texts, so each removal takes the same index from both.
            List<string> list = new List<string>(regionCopyrights.Count);
            List<string> list2 = new List<string>(copyrights.Count);
            int zoomLevel = tileLayer.UEB;
            for (int i = 0; i < zoomCopyrights.Count; i++)
            {
                // Deduplicates on text, so a later zoom entry with the same text but another
                // region is dropped even if its region is the one overlapping the view.
                if ((float)zoomLevel >= zoomCopyrights[i].F && (float)zoomLevel <= zoomCopyrights[i].H && !list2.Contains(zoomCopyrights[i].C))
                {
                    list.Add(zoomCopyrights[i].A);
                    list2.Add(zoomCopyrights[i].C);
                }
            }
            // View rectangle from the layer: YGB and XGB give the corner, AHB and ZGB the width
            // and height; the same values are stored for T.
            float num = (float)this.tileLayer.YGB;
            float num2 = (float)this.tileLayer.XGB;
            float num3 = (float)(num + this.tileLayer.AHB);
            float num4 = (float)(num2 + this.tileLayer.ZGB);
            this.minX = this.tileLayer.YGB;
            this.minY = this.tileLayer.XGB;
            this.maxX = this.minX + this.tileLayer.AHB;
            this.maxY = this.minY + this.tileLayer.ZGB;
            RectangleF rectangleF = new RectangleF(num, num2, num3 - num, num4 - num2);
            for (int j = 0; j < list.Count; j++)
            {
                OE oe = FindRegionCopyright(list[j]);
                // A region name with no region entry yields default(OE), whose null A marks it as
                // not found, so the pair is dropped.
                if (string.IsNullOrEmpty(oe.A))
                {
                    list.RemoveAt(j);
                    list2.RemoveAt(j);
                    // Stepping j back keeps the element that slid into slot j from being skipped.
                    j--;
                    continue;
                }
                bool flag = false;
                foreach (RectangleF rectangleF2 in oe.C)
                {
                    // Any containment or intersection between a region rectangle and the view
                    // counts as visible.
                    if (rectangleF.Contains(rectangleF2) || rectangleF2.Contains(rectangleF) || rectangleF2.IntersectsWith(rectangleF))
                    {
                        flag = true;
                        break;
                    }
                }
                if (flag)
                {
                    continue;
                }
                list.RemoveAt(j);
                list2.RemoveAt(j);
                j--;
            }
            List<NE> list3 = new List<NE>(list2.Count);
            if (0 < list2.Count)
            {
                for (int k = 0; k < list2.Count; k++)
                {
                    foreach (NE current in copyrights)
                    {
                        if (current.C == list2[k])
                        {
                            list3.Add(current);
                        }
                    }
                }
            }
            return list3;
        }

        /// <summary>
        /// Linear search returning the first region entry whose A equals the name, or default(OE)
        /// when none does.
        /// </summary>
        private OE FindRegionCopyright(string region)
        {
            for (int i = 0; i < regionCopyrights.Count; i = i + 1)
            {
                if (regionCopyrights[i].A == region)
                {
                    return regionCopyrights[i];
                }
            }
            return default(OE);
        }

    }
}
