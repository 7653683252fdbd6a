/*
 * Groups the draw-data objects of one channel with the channel's bounds and answers hit tests
 * against them. Callers Add items, then call IsMouseOver or IsMouseOverTriangle. Both first reject
 * points outside the rectangle in bounds.J, and only then ask the rendering engine about each item
 * in list order, stopping at the first hit. Reset disposes IDisposable items and empties the list
 * so the map can be refilled. The bounds passed to the constructor are never replaced.
 */
using System;
using System.Collections.Generic;

namespace A
{
    internal class ChannelMap : IDisposable
    {
        #region Private fields.

        private List<object> objects;
        private FI bounds;
        #endregion

        #region ChannelMap()
        ///<summary>
        ///Constructs new channel mapping.
        ///</summary>
        public ChannelMap(FI bounds)
        {
            this.bounds = bounds;
            objects = new List<object>();
        }
        #endregion

        #region Reset
        ///<summary>
        /// Resets values.
        ///</summary>
        public void Reset()
        {
            foreach (object item in objects)
            {
                if (item is IDisposable)
                    (item as IDisposable).Dispose();
            }
            objects.Clear();
        }
        #endregion

        #region Add object instance to the channel map.
        /// <summary>
        /// Add object instance to the channel map.
        /// </summary>
        public void Add(object item)
        {
            objects.Add(item);
        }
        #endregion

        /// <summary>
        /// Treats A to C of each FI as a closed range and reports whether the two ranges meet.
        /// Touching ends count, so A=0,C=10 against A=10,C=20 gives true, while C=9 against A=10
        /// gives false.
        /// </summary>
        public bool Overlaps(FI other)
        {
            if (FI.O(bounds, null) && FI.O(other, null))
            {
                return !(bounds.C < other.A) && !(other.C < bounds.A);
            }
            else
                return false;
        }


        public bool IsMouseOver(int x, int y, Arction.RenderingEngine.IRenderingEngine engine)
        {
            if (FI.O(bounds, null))
            {
                //1. Filter out bounding rectangle of channel first (to save time).

                if (bounds.J.X <= x && x <= bounds.J.Right)
                {
                    // Both edge tests are inclusive, so a point exactly on Right or Bottom still
                    // counts as inside and goes on to the per-item checks.
                    if (bounds.J.Y <= y && y <= bounds.J.Bottom)
                    {
                        //2. Loop through
                        for (int i = 0; i < objects.Count; i++)
                        {
                            object item = objects[i];

                            if (engine.IsMouseOverDrawData(item, x, y) == true)
                                return true;
                        }
                        return false;
                    }
                }

            }
            return false;
        }

        public bool IsMouseOverTriangle(int x, int y, Arction.RenderingEngine.IRenderingEngine engine, float point, out int triangleIndex)
        {
            if (FI.O(bounds, null))
            {
                if (bounds.J.X <= x && x <= bounds.J.Right)
                {
                    if (bounds.J.Y <= y && y <= bounds.J.Bottom)
                    {
                        for (int i = 0; i < objects.Count; i++)
                        {
                            if (engine.IsMouseOverTriangleDrawData(objects[i], x, y, point, out triangleIndex) == true)
                                return true;
                        }

                        // This overwrites whatever the engine left in triangleIndex on its last
                        // miss, so every false result reports -1.
                        triangleIndex = -1;
                        return false;
                    }
                }
            }
            triangleIndex = -1;
            return false;
        }



        /// <summary>
        /// Object instances of the channel map.
        /// </summary>
        public List<object> Objects
        {
            get
            {
                // Returns the live list, not a copy, so changes made by callers affect later hit
                // tests and what Reset disposes.
                return objects;
            }
        }

        #region Dispose
        /// <summary>
        /// Dispose the instance.
        /// </summary>
        public void Dispose()
        {
            Arction.Wpf.SemibindableCharting.ExtensionsClass.GB(objects);
        }
        #endregion
    }
}
