/*
 * Merges lists of 2D or 3D draw-data objects into one object, and renders draw data with Direct3D
 * 9. CombineDrawData makes the first valid item the destination. It grows that item's vertex array
 * (2D) or its vertex and index storage (3D) to the summed length, then appends the other items'
 * data after the existing contents. When disposeOldDDs is set, the input list is emptied and the
 * merged sources are disposed. The float overload filters valid 2D items, shifts the first one's X
 * coordinates through ShiftDataX, and then passes everything to the first overload.
 * DrawWithDrawData picks primitive, indexed or thick-line drawing from the 2D draw type, and hands
 * 3D data to DrawWith3DDrawData.
 */
using System;
using System.Collections.Generic;

using SharpDX;
using SharpDX.Direct3D9;
using SharpDX.Mathematics.Interop;

using Arction.RenderingDefinitions;

namespace Arction.RenderingEngine9
{
    public partial class RenderingEngine9 : Arction.RenderingEngine.RenderingEngineBase
    {
        #region Overrides
        /// <summary>
        /// Returns one DrawData that holds the data of the valid items in listData, or null when
        /// nothing usable is found. With disposeOldDDs true, the first valid item itself becomes
        /// the result, listData is cleared, and the other items are disposed after their data is
        /// appended. With false, the result of Copy() on the first valid item receives the data,
        /// and the input items stay in listData undisposed.
        /// </summary>
        public override Arction.RenderingEngine.DrawData CombineDrawData(List<Arction.RenderingEngine.DrawData> listData, bool isMiteredThickPolyLine = false, bool disposeOldDDs = true)
        {
            #region check
            // An empty list returns null without clearing or disposing anything.
            if (listData.Count == 0)
                return null;
            Arction.RenderingEngine.DrawData combinedData;
            List<Arction.RenderingEngine.DrawData> ddsToDispose;
            // A single entry is returned without any IsValid check, unlike the multi-item path
            // below. It is returned as is when disposeOldDDs passes ownership, or as its Copy()
            // result otherwise.
            if (listData.Count == 1)
            {
                if (listData[0] == null)
                    return null;
                //only one element in list
                //make a copy
                Arction.RenderingEngine.DrawData curDD = listData[0];
                if (curDD == null)
                    throw new ArgumentException("listData contains invalid data");

                // After Clear the list no longer references the item, so the returned object is
                // the caller's only handle to it. Without disposeOldDDs the list keeps the
                // original and the caller gets the Copy() result.
                if (disposeOldDDs)
                    listData.Clear();
                else
                    curDD = curDD.Copy();



                return curDD;
            }
            combinedData = null;
            // ddsToDispose gathers every valid item after the first one. Their data is appended to
            // combinedData, and when disposeOldDDs is set they are disposed in the finally blocks
            // below.
            ddsToDispose = new List<Arction.RenderingEngine.DrawData>();
            #endregion

            // Null entries, non-DrawData entries and items failing IsValid(false) are skipped, so
            // the destination is the first valid item, not necessarily listData[0]. Example: for
            // [null, invalid A, B, C], B (or B.Copy()) is the destination and C is the only
            // source.
            foreach (object dataObj in listData)
            {
                if (dataObj == null)
                    continue;
                Arction.RenderingEngine.DrawData curDD = dataObj as Arction.RenderingEngine.DrawData;
                if (curDD == null)
                    continue;
                if (curDD.IsValid(false) == false)
                    continue;
                if (combinedData == null)
                    if (disposeOldDDs)
                        combinedData = curDD;
                    else
                        combinedData = curDD.Copy();
                else
                    ddsToDispose.Add(curDD);
            }
            // The list is emptied before any merging, so none of the later return paths leave
            // references to the items in it.
            if(disposeOldDDs)
                listData.Clear();

            if (combinedData == null)
                return null;

            // With just one valid item there is nothing to append, and it is returned directly.
            if (ddsToDispose.Count == 0)
                return combinedData;

            #region 2D
            // For 2D data only the one array that matches the destination's DrawDataType is grown
            // and filled; sources contribute only their array of that same kind.
            if (combinedData is DrawData2D)
            {
                DrawDataType2D ddType2D = ((DrawData2D)combinedData).DrawDataType;
                DrawData2D destDD = (DrawData2D)combinedData;
                try
                {
                    // These four types keep their vertices in verticesPositions or
                    // verticesPositions2. swuia selects which one for counting, resizing and
                    // copying alike, so destination and sources must hold their data in the same
                    // array.
                    if (ddType2D == DrawDataType2D.LineL ||
                        ddType2D == DrawDataType2D.LineS ||
                        ddType2D == DrawDataType2D.TriangleF ||
                        ddType2D == DrawDataType2D.LineV)
                    {
                        // destLen starts from destDD.Count and grows by each source's array
                        // length; destDataOffset marks where appended data begins. Count must
                        // match the length of the array in use, or appended data overwrites or
                        // leaves a gap. Example: Count 100 with sources of 40 and 60 vertices
                        // gives destLen 200, with copies landing at offsets 100 and 140.
                        int destLen = destDD.Count;
                        int destDataOffset = destLen;
                        foreach (DrawData2D ddSource in ddsToDispose)
                        {
                            if (ddSource == null)
                                continue;
                            if (swuia)
                            {
                                if(ddSource.verticesPositions != null)
                                    destLen += ddSource.verticesPositions.Length;
                            }
                            else
                            {
                                if (ddSource.verticesPositions2 != null)
                                    destLen += ddSource.verticesPositions2.Length;
                            }
                        }
                        //resize actual array
                        try
                        {
                            // Array.Resize allocates a new array, copies the old contents into it
                            // and replaces the field through ref. If that runs out of memory, one
                            // GC.Collect and a single retry follow before giving up.
                            if (swuia)
                                Array.Resize<VerticePosition>(ref destDD.verticesPositions, destLen);
                            else
                                Array.Resize<VerticePosition2>(ref destDD.verticesPositions2, destLen);
                        }
                        catch (OutOfMemoryException)
                        {
                            // Collecting garbage before the retry gives the runtime one chance to
                            // free unreachable arrays for the larger allocation.
                            GC.Collect();
                            try
                            {
                                if (swuia)
                                    Array.Resize<VerticePosition>(ref destDD.verticesPositions, destLen);
                                else
                                    Array.Resize<VerticePosition2>(ref destDD.verticesPositions2, destLen);
                            }
                            catch (OutOfMemoryException)
                            {
                                // On the second failure an OutOfMemory engine message naming
                                // destDD is emitted, destDD is disposed, owned sources are
                                // released, and null is returned. The enclosing finally block
                                // still runs on this return.
                                EmitEngineMessage(MessageSeverity.Error, EngineMessageType.OutOfMemory, SharedExtensions.ToString<EngineMessageType>(EngineMessageType.OutOfMemory), "No space for vertex position resizing", this, destDD, DateTime.Now);
                                destDD.Dispose();
                                if (disposeOldDDs)
                                    ddsToDispose.DisposeAllAndClear();
                                return null;
                            }
                        }

                        // A source that is the destination itself is skipped so its array is never
                        // copied onto itself. Each copy advances destDataOffset by that source's
                        // length, so the next source follows directly.
                        foreach (DrawData2D ddSource in ddsToDispose)
                        {
                            if (ddSource == null || ddSource == destDD)
                                continue;
                            if (swuia)
                            {
                                if (ddSource.verticesPositions != null)
                                {
                                    int addLen = ddSource.verticesPositions.Length;
                                    Array.Copy(ddSource.verticesPositions, 0, destDD.verticesPositions, destDataOffset, addLen);
                                    destDataOffset += addLen;
                                }
                            }
                            else
                            {
                                if (ddSource.verticesPositions2 != null)
                                {
                                    int addLen = ddSource.verticesPositions2.Length;
                                    Array.Copy(ddSource.verticesPositions2, 0, destDD.verticesPositions2, destDataOffset, addLen);
                                    destDataOffset += addLen;
                                }
                            }

                        }
                    }
                    #region Thick
                    else if (ddType2D == DrawDataType2D.linesThickSegments ||
                        ddType2D == DrawDataType2D.lineThickStrip)
                    {
                        // Thick-line types keep their points as RawVector2 values in linesV. They
                        // use the same count, resize-with-retry and append scheme as above, with
                        // no swuia choice.
                        int destLen = destDD.Count;
                        int destDataOffset = destLen;
                        foreach (DrawData2D ddSource in ddsToDispose)
                        {
                            if (ddSource == null)
                                continue;

                            if (ddSource.linesV != null)
                                destLen += ddSource.linesV.Length;
                        }
                        //resize actual array
                        try
                        {
                            // Grows linesV to the summed point count. The existing points keep
                            // their positions, and appended points start at destDataOffset.
                            Array.Resize<SharpDX.Mathematics.Interop.RawVector2>(ref destDD.linesV, destLen);
                        }
                        catch (OutOfMemoryException)
                        {
                            GC.Collect();
                            try
                            {
                                Array.Resize<SharpDX.Mathematics.Interop.RawVector2>(ref destDD.linesV, destLen);
                            }
                            catch (OutOfMemoryException)
                            {
                                EmitEngineMessage(MessageSeverity.Error, EngineMessageType.OutOfMemory, SharedExtensions.ToString<EngineMessageType>(EngineMessageType.OutOfMemory), "No space for thick line vertex position resizing", this, destDD, DateTime.Now);
                                destDD.Dispose();
                                if (disposeOldDDs)
                                    ddsToDispose.DisposeAllAndClear();
                                return null;
                            }
                        }

                        // Sources without linesV are skipped both here and in the counting loop,
                        // so the final offset equals destLen.
                        foreach (DrawData2D ddSource in ddsToDispose)
                        {
                            if (ddSource == null || ddSource.linesV == null)
                            {
                                continue;
                            }

                            int addLen = ddSource.linesV.Length;
                            Array.Copy(ddSource.linesV, 0, destDD.linesV, destDataOffset, addLen);
                            destDataOffset += addLen;

                        }
                    }
                    else if (ddType2D == DrawDataType2D.imageXYZWUV)
                    {
                        // Textured image data lives in vertexXYZWUVs. Null arrays are skipped in
                        // both loops, keeping the offsets consistent with the resized length.
                        int destLen = destDD.Count;
                        int destDataOffset = destLen;
                        foreach (DrawData2D ddSource in ddsToDispose)
                        {
                            if (ddSource == null || ddSource.vertexXYZWUVs == null)
                                continue;
                            destLen += ddSource.vertexXYZWUVs.Length;
                        }
                        //resize actual array
                        try
                        {
                            // Same out-of-memory handling as the other branches: one collection
                            // and retry, then an engine message, disposal of destDD, and null.
                            Array.Resize<VertexXYZWUV>(ref destDD.vertexXYZWUVs, destLen);
                        }
                        catch (OutOfMemoryException)
                        {
                            GC.Collect();
                            try
                            {
                                Array.Resize<VertexXYZWUV>(ref destDD.vertexXYZWUVs, destLen);
                            }
                            catch (OutOfMemoryException)
                            {
                                EmitEngineMessage(MessageSeverity.Error, EngineMessageType.OutOfMemory, SharedExtensions.ToString<EngineMessageType>(EngineMessageType.OutOfMemory), "No space for vertex position resizing", this, destDD, DateTime.Now);
                                destDD.Dispose();
                                if (disposeOldDDs)
                                    ddsToDispose.DisposeAllAndClear();
                                return null;
                            }
                        }

                        // Appends each source's vertices in list order after the destination's
                        // existing ones.
                        foreach (DrawData2D ddSource in ddsToDispose)
                        {
                            if (ddSource == null || ddSource.vertexXYZWUVs == null)
                                continue;

                            int addLen = ddSource.vertexXYZWUVs.Length;
                            Array.Copy(ddSource.vertexXYZWUVs, 0, destDD.vertexXYZWUVs, destDataOffset, addLen);
                            destDataOffset += addLen;
                        }
                    }
                    #endregion

                }
                catch (Exception)
                {
                    // Any other exception during the merge disposes the destination. The method
                    // then returns null after the finally block has run.
                    destDD.Dispose();
                    destDD = null;
                }
                finally
                {
                    // Runs on success, failure and early return alike. Sources are disposed only
                    // when the caller handed over ownership with disposeOldDDs.
                    if (disposeOldDDs)
                    {
                        foreach (DrawData2D ddSource in ddsToDispose)
                            if (ddSource != null)
                                ddSource.Dispose();
                        ddsToDispose.Clear();
                    }
                    ddsToDispose = null;
                }
                // For a 2D type outside the handled lists no data is appended, but owned sources
                // are still disposed in the finally block above.
                return destDD;
            } //END 2D

            #endregion

            // For 3D data the destination's storage is reallocated for the summed vertex and index
            // counts, and each source is appended through AppendVertices.
            if (combinedData is DrawData3D)
            {
                DrawData3D combDD = (DrawData3D)combinedData;

                try
                {
                    // The destination's current counts are where the first appended source starts.
                    // Example: destination 10 vertices and 30 indices, sources 5/12 and 8/24, give
                    // an allocation of 23/66. The sources are appended at 10/30 and 15/42.
                    int combVertexCount = combDD.vertexCount;
                    int combIndicesCount = combDD.indicesCount;

                    int destVertexOffset = combVertexCount;
                    int destIndicesOffset = combIndicesCount;

                    foreach (DrawData3D ddSource in ddsToDispose)
                    {
                        if (ddSource == null)
                            continue;
                        combVertexCount += ddSource.vertexCount;
                        combIndicesCount += ddSource.indicesCount;
                    }



                    // The vertex type used for the whole reallocation comes from the first
                    // source's GetVertexType.
                    Type castType = ((DrawData3D)ddsToDispose[0]).GetVertexType();


                    try
                    {
                        // Allocation is retried once after GC.Collect, mirroring the 2D array
                        // resizing.
                        combDD.AllocateMemoryForVertices(castType, combVertexCount, combIndicesCount);
                    }
                    catch (OutOfMemoryException)
                    {
                        GC.Collect();
                        try
                        {
                            combDD.AllocateMemoryForVertices(castType, combVertexCount, combIndicesCount);
                        }
                        catch (OutOfMemoryException)
                        {
                            // On the second failure an engine message is emitted, combDD is
                            // disposed and null is returned.
                            EmitEngineMessage(MessageSeverity.Error, EngineMessageType.OutOfMemory, SharedExtensions.ToString<EngineMessageType>(EngineMessageType.OutOfMemory), "No space for vertex position resizing", this, combDD, DateTime.Now);
                            combDD.Dispose();
                            if (disposeOldDDs)
                                ddsToDispose.Clear();
                            return null;
                        }
                    }

                    foreach (DrawData3D ddSource in ddsToDispose)
                    {
                        // Sources with no vertices are skipped. After each append the offsets
                        // advance by that source's vertex and index counts, so the next source
                        // lands right after it.
                        if (ddSource == null || ddSource.vertexCount <= 0)
                            continue;
                        combDD.AppendVertices(ddSource, destVertexOffset, destIndicesOffset);
                        destVertexOffset += ddSource.vertexCount;
                        destIndicesOffset += ddSource.indicesCount;
                    }
                }
                catch (Exception)
                {
                    combDD.Dispose();
                    combDD = null;
                }
                finally
                {
                    // As in the 2D branch, owned sources are disposed whether the append succeeded
                    // or threw.
                    if (disposeOldDDs)
                    {
                        foreach (DrawData3D ddSource in ddsToDispose)
                        {
                            if (ddSource != null)
                                ddSource.Dispose();
                        }
                        ddsToDispose.Clear();
                    }
                    ddsToDispose = null;
                }
                return combDD;
            } //END 3D

            // Reached only when the destination is neither DrawData2D nor DrawData3D.
            return null;
        }
		
		/// <summary>
		/// Merges a list of 3D items of type LineS3D or TriangleF3D into the first item. It grows
		/// the first item's paletted vertex array and its 16-bit or 32-bit index array, then
		/// appends the other items with their indices rebased to the new vertex positions.
		/// </summary>
		private Arction.RenderingEngine.DrawData combineDrawData3d(List<DrawData3D> arrNotNull)
		{
			#region check
			// An empty list or a null first entry returns null.
			if (arrNotNull.Count == 0)
				return null;

            if (arrNotNull[0] == null)
                return null;
			#region single
			// A single item is removed from the caller's list and returned unchanged.
			if (arrNotNull.Count == 1)
			{
				//only one element in list
                DrawData3D curDD = arrNotNull[0];
				
				arrNotNull.Clear();
				return curDD;
			}
            #endregion //single
            List<DrawData3D> list = new List<DrawData3D>();
            DrawData3D combDD;
            int combIndicesCount = 0;

            // The references are gathered into a local list first, because the caller's list is
            // emptied and released right after. Items after the first are handed to the static
            // DrawData.Dispose before that.
            foreach (object noInt in arrNotNull)
            {
                list.Add(noInt as DrawData3D);
            }
            for (int index = 1; index < arrNotNull.Count; index++)
                Arction.RenderingEngine.DrawData.Dispose(arrNotNull[index]);
            arrNotNull.Clear();
            arrNotNull = null;
            combDD = list[0];
            int count = list.Count;
            #endregion //check
            // Only LineS3D and TriangleF3D are merged; any other type returns the first item as it
            // is.
            if (combDD.DrawDataType == DrawDataType3D.LineS3D || combDD.DrawDataType == DrawDataType3D.TriangleF3D)
            {
                #region S3D
                // num1 sums the paletted vertex counts of all items, the first included.
                // combIndicesCount sums each item's 16-bit indices, or its 32-bit indicesI when no
                // 16-bit array exists.
                int num1 = 0;
                for (int index = 0; index < count; ++index)
                {
                    DrawData3D drawData3D = list[index];
                    if (drawData3D != null)
                    {
                        if (drawData3D.primitiveVertices3DPP != null)
                            num1 += drawData3D.primitiveVertices3DPP.Length;
                        if (drawData3D.indices != null)
                            combIndicesCount += drawData3D.indices.Length;
                        else if (drawData3D.indicesI != null)
                            combIndicesCount += drawData3D.indicesI.Length;
                    }
                }
                // index1 and destIndicesCount hold the destination's lengths before resizing,
                // which are the positions where the appended vertices and indices begin.
                int index1 = 0;
                int destIndicesCount = 0;
                index1 = combDD.primitiveVertices3DPP.Length;
                if (combDD.indices != null)
                    destIndicesCount = combDD.indices.Length;
                else if (combDD.indicesI != null)
                    destIndicesCount = combDD.indicesI.Length;
                // Only the index array the destination already has is resized. A destination with
                // neither index array gets only its vertices grown.
                try
                {
                    Array.Resize<Vertex3DPositionPaletted>(ref combDD.primitiveVertices3DPP, num1);
                    if (combDD.indices != null)
                        Array.Resize<ushort>(ref combDD.indices, combIndicesCount);

                    else if (combDD.indicesI != null)
                    {
                        Array.Resize<uint>(ref combDD.indicesI, combIndicesCount);
                    }
                }
                catch (OutOfMemoryException)
                {
                    // One garbage collection and retry precede giving up, as in CombineDrawData.
                    GC.Collect();
                    try
                    {
                        Array.Resize<Vertex3DPositionPaletted>(ref combDD.primitiveVertices3DPP, num1);
                        if (combDD.indices != null)
                            Array.Resize<ushort>(ref combDD.indices, combIndicesCount);
                        
                        else if (combDD.indicesI != null)
                        {
                            Array.Resize<uint>(ref combDD.indicesI, combIndicesCount);
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                        // On the second failure an engine message is emitted and null is returned.
                        EmitEngineMessage(MessageSeverity.Error, EngineMessageType.OutOfMemory, SharedExtensions.ToString<EngineMessageType>(EngineMessageType.OutOfMemory), "No space for vertex position resizing", this, combDD, DateTime.Now);
                        return null;
                    }
                }
                // Starts from the second item because the first one is the destination. Example:
                // destination with 4 vertices and 6 indices, next item with 3 vertices and indices
                // {0,1,2}. Its vertices go to 4..6 and its indices land at 6..8 as {4,5,6}.
                for (int index2 = 1; index2 < count; ++index2)
                {
                    DrawData3D drawData3D = list[index2];
                    if (drawData3D != null && drawData3D.primitiveVertices3DPP != null)
                    {
                        int length = drawData3D.primitiveVertices3DPP.Length;
                        Array.Copy(drawData3D.primitiveVertices3DPP, 0, combDD.primitiveVertices3DPP, index1, length);
                        combineDrawData3d_AddVNDDsIntoOne(combDD, ref destIndicesCount, index1, drawData3D);

                        index1 += length;
                    }
                }
                #endregion
            }

            return combDD;
		}

		/// <summary>
		/// Appends ddCur's indices at combIndicesCount and adds destVertexOffset to each one, so
		/// they point at where ddCur's vertices were copied. combIndicesCount is advanced by the
		/// number appended, through ref, for the next call.
		/// </summary>
		private static void combineDrawData3d_AddVNDDsIntoOne(DrawData3D combDD, ref int combIndicesCount, int destVertexOffset, DrawData3D ddCur)
        {
            #region Combine
            // 16-bit indices are used when both items have them. Otherwise 32-bit indices are used
            // when both have them, and a mismatched pair appends nothing.
            if (combDD.indices != null && ddCur.indices != null)
            {
                int num = ddCur.indices.Length;
                Array.Copy(ddCur.indices, 0, combDD.indices, combIndicesCount, num);
                // The ushort addition is unchecked by default, so rebased 16-bit indices stay
                // correct only while offset plus index stays below 65536.
                for (int index = combIndicesCount; index < combIndicesCount + num; ++index)
                    combDD.indices[index] += (ushort)destVertexOffset;
                combIndicesCount += num;
                return;
            }
            // Reached only when the 16-bit path did not apply. Both items need indicesI for the
            // 32-bit append.
            if (combDD.indicesI == null || ddCur.indicesI == null)
                return;
            int length = ddCur.indicesI.Length;
            Array.Copy(ddCur.indicesI, 0, combDD.indicesI, combIndicesCount, length);
            for (int index = combIndicesCount; index < combIndicesCount + length; ++index)
                combDD.indicesI[index] += (uint)destVertexOffset;
            combIndicesCount += length;
            #endregion Combine
        }

        /// <summary>
        /// Raises the texture's usage count numUses times. A null item or a numUses of zero or less
        /// changes nothing.
        /// </summary>
        internal static void SetDDUsageEnabled(RenderingEngine9Texture item, int numUses = 1)
        {
            if (item == null)
                return;
            for (int index = 0; index < numUses; ++index)
                item.IncreaseUsageCount();
        }

        /// <summary>
        /// Counterpart of SetDDUsageEnabled: lowers the usage count numUses times, ignoring null.
        /// </summary>
        private static void SetDDUsageDisabled(RenderingEngine9Texture item, int numUses = 1)
        {
            if (item == null)
                return;
            for (int index = 0; index < numUses; ++index)
                item.DecreaseUsageCount();
        }

        /// <summary>
        /// Keeps the valid DrawData2D items of listData and disposes invalid 2D ones; entries that
        /// are not DrawData2D are left out. It then adds oldShiftX to the first item's X
        /// coordinates and merges everything with disposeOldDDs true, so the caller's list is
        /// consumed.
        /// </summary>
        public override Arction.RenderingEngine.DrawData CombineDrawData(List<Arction.RenderingEngine.DrawData> listData, float oldShiftX, bool isMiteredThickPolyLine = false)
        {
            // A null or empty list, or a null first entry, returns null with the list untouched.
            if (listData == null || listData.Count == 0 || listData[0] == null)
                return null;
            List<DrawData2D> list = new List<DrawData2D>();
            foreach (Arction.RenderingEngine.DrawData noInt in listData)
            {
                DrawData2D drawData2D = noInt as DrawData2D;
                if (drawData2D != null)
                {
                    if (drawData2D.IsValid(false))
                        list.Add(drawData2D);
                    else
                        drawData2D.Dispose();
                }
            }
            if (list.Count == 0 || list[0] == null)
                return null;
            int count = list.Count;
            // A single valid item only needs shifting. ShiftDataX gets a fresh list holding just
            // that item.
            if (count == 1)
            {
                listData.Clear();
                return this.ShiftDataX(new List<Arction.RenderingEngine.DrawData>(list), oldShiftX);
            }
            // From here the items are owned by this method, and the caller's list is emptied.
            listData.Clear();
            listData = null;
            // drawDataList first holds only the first item, so ShiftDataX shifts that item alone.
            DrawData2D drawData2D1 = list[0];
            List<Arction.RenderingEngine.DrawData> drawDataList = new List<Arction.RenderingEngine.DrawData>(count);
            drawDataList.Add(drawData2D1);
            // ShiftDataX clears the list it receives, so drawDataList is empty again when the
            // shifted item is added. The list ends as [shifted first, rest…]. If ShiftDataX
            // returns null, the merge skips that entry and the next valid item becomes the
            // destination.
            DrawData2D drawData2D2 = this.ShiftDataX(drawDataList, oldShiftX) as DrawData2D;
            list.RemoveAt(0);
            drawDataList.Add(drawData2D2);
            drawDataList.AddRange(list);
            list.Clear();
            list = null;
            // disposeOldDDs true makes the merge reuse the first valid item and dispose the others
            // after appending their data.
            return this.CombineDrawData(drawDataList, isMiteredThickPolyLine, true);
        }

        /// <summary>
        /// Keeps only listData[0], disposes the other entries and clears the list. It then adds
        /// oldShiftX in place to the X of each vertex in the array matching the item's draw type.
        /// Example: X values 10 and 12 with oldShiftX -5 become 5 and 7.
        /// </summary>
        public override Arction.RenderingEngine.DrawData ShiftDataX(List<Arction.RenderingEngine.DrawData> listData, float oldShiftX)
        {
            if (listData == null || listData.Count == 0)
                return null;
            // A first item with no vertices is disposed, the list is cleared, and null is
            // returned.
            if ((listData[0] as DrawData2D).Count < 1)
            {
                (listData[0] as DrawData2D).Dispose();
                listData.Clear();
                return null;
            }
            DrawData2D drawData2D = listData[0] as DrawData2D;
            // Entries after the first are disposed, so the caller gives up every item in the list.
            for (int index = 1; index < listData.Count; ++index)
                (listData[index] as DrawData2D).Dispose();
            listData.Clear();
            // A zero shift leaves the coordinates as they are, and only the validity check decides
            // between returning and disposing the item.
            if (oldShiftX == 0f)
            {
                if (drawData2D.IsValid(false))
                    return drawData2D;
                drawData2D.Dispose();
                return null;
            }
            if (drawData2D != null)
            {
                if (!drawData2D.IsValid(false))
                {
                    drawData2D.Dispose();
                    return null;
                }
                // The same four types as in CombineDrawData use swuia to pick between
                // verticesPositions and verticesPositions2.
                if (drawData2D.DrawDataType == DrawDataType2D.LineL || drawData2D.DrawDataType == DrawDataType2D.LineS || (drawData2D.DrawDataType == DrawDataType2D.TriangleF || drawData2D.DrawDataType == DrawDataType2D.LineV))
                {
                    if (this.swuia)
                    {
                        if (drawData2D.verticesPositions != null)
                        {
                            int length = drawData2D.verticesPositions.Length;
                            for (int index = 0; index < length; ++index)
                                drawData2D.verticesPositions[index].X += oldShiftX;
                        }
                    }
                    else if (drawData2D.verticesPositions2 != null)
                    {
                        int length = drawData2D.verticesPositions2.Length;
                        for (int index = 0; index < length; ++index)
                            drawData2D.verticesPositions2[index].X += oldShiftX;
                    }
                }
                else if (drawData2D.DrawDataType == DrawDataType2D.linesThickSegments || drawData2D.DrawDataType == DrawDataType2D.lineThickStrip)
                {
                    if (drawData2D.linesV != null)
                    {
                        int length = drawData2D.linesV.Length;
                        for (int index = 0; index < length; ++index)
                            drawData2D.linesV[index].X += oldShiftX;
                    }
                }
                else if (drawData2D.DrawDataType == DrawDataType2D.imageXYZWUV && drawData2D.vertexXYZWUVs != null)
                {
                    int length = drawData2D.vertexXYZWUVs.Length;
                    for (int index = 0; index < length; ++index)
                        drawData2D.vertexXYZWUVs[index].ModelPosX += oldShiftX;
                }
                return drawData2D;
            }
            return null;
        }

        /// <summary>
        /// Render DrawData (self-drawn data type)
        /// </summary>
        public override void DrawWithDrawData(Arction.RenderingEngine.DrawData drawData)
        {
            #region validity
            // Nothing is drawn when swukp is null. Data that is not DrawData2D is forwarded to
            // DrawWith3DDrawData when it is DrawData3D; invalid 2D data is ignored.
            if (swukp == null)
                return;
            if (drawData == null)
                return;
            #region h

            // Only one of the two cast results is non-null for a given object, so the 3D path
            // returns before any 2D handling.
            DrawData2D dd = drawData as DrawData2D;
            if(dd == null)
            {
                DrawData3D dd3d = drawData as DrawData3D;
                if (dd3d != null)
                    DrawWith3DDrawData(dd3d);
                return;
            }
            if (!dd.IsValid(false))
                return;
            #endregion
            #endregion
            
            // Exceptions thrown while drawing are caught and dropped, so a failing item is skipped
            // and the caller continues.
            try
            {
                DrawDataType2D ddType2D = dd.DrawDataType;
                switch (ddType2D)
                {
                    #region 2D
                    // Line lists switch anti-aliasing to the item's lineAntialias for this draw
                    // and restore the previous state afterwards. The first array with at least two
                    // vertices is drawn, checked in order: verticesPositions (only when swuia is
                    // set), verticesPositions2, vertexXYZWUVs.
                    case DrawDataType2D.LineL:
                        {
                            bool oldAntiAliasState = m_AntiAliasState == AntialiasState.Enabled;
                            this.EnableAntiAlias(dd.lineAntialias == LineAntialias.Enabled);
                            if (swuia && dd.verticesPositions != null && dd.verticesPositions.Length > 1)
                            {
                                DrawPrimitiveVertices<VerticePosition>(PrimitiveType.LineList, dd.verticesPositions, true);
                            }
                            else if (dd.verticesPositions2 != null && dd.verticesPositions2.Length > 1)
                            {
                                DrawPrimitiveVertices<VerticePosition2>(PrimitiveType.LineList, dd.verticesPositions2, true);
                            }
                            else if (dd.vertexXYZWUVs != null && dd.vertexXYZWUVs.Length > 1)
                            {
                                DrawPrimitiveVertices<VertexXYZWUV>(PrimitiveType.LineList, dd.vertexXYZWUVs, true);
                            }
                            this.EnableAntiAlias(oldAntiAliasState);
                        }
                        break;
                    // Line strips try only the array chosen by swuia, with no fallback to another
                    // array or to vertexXYZWUVs.
                    case DrawDataType2D.LineS:
                        {
                            //enable anti alias
                            bool oldAntiAliasState = m_AntiAliasState == AntialiasState.Enabled;
                            this.EnableAntiAlias(dd.lineAntialias == LineAntialias.Enabled);
                            if (swuia)
                            {
                                if (dd.verticesPositions != null && dd.verticesPositions.Length > 1)
                                {
                                    DrawPrimitiveVertices<VerticePosition>(PrimitiveType.LineStrip, dd.verticesPositions, true);
                                }
                            }
                            else
                            {
                                if (dd.verticesPositions2 != null && dd.verticesPositions2.Length > 1)
                                {
                                    DrawPrimitiveVertices<VerticePosition2>(PrimitiveType.LineStrip, dd.verticesPositions2, true);
                                }
                            }
                            this.EnableAntiAlias(oldAntiAliasState);
                        }
                        break;

                    // Point lists need just one vertex and leave the anti-alias state unchanged.
                    // The array is chosen in the same order as for LineL.
                    case DrawDataType2D.LineV:
                        {

                            if (swuia && dd.verticesPositions != null && dd.verticesPositions.Length > 0)
                            {
                                DrawPrimitiveVertices<VerticePosition>(PrimitiveType.PointList, dd.verticesPositions, true);
                            }
                            else if (dd.verticesPositions2 != null && dd.verticesPositions2.Length > 0)
                            {
                                DrawPrimitiveVertices<VerticePosition2>(PrimitiveType.PointList, dd.verticesPositions2, true);
                            }
                            else if (dd.vertexXYZWUVs != null && dd.vertexXYZWUVs.Length > 0)
                            {
                                DrawPrimitiveVertices<VertexXYZWUV>(PrimitiveType.PointList, dd.vertexXYZWUVs, true);
                            }



                        }
                        break;

                    // Thick segments are drawn through swuki, using the item's width, pattern and
                    // pattern scale and the engine's current anti-alias state. The color is
                    // dd.color unless per-vertex colors exist.
                    case DrawDataType2D.linesThickSegments:
                        {
                            if (dd.linesV != null)
                            {
                                int len = dd.linesV.Length;

                                swuki.Width = dd.size;
                                swuki.Pattern = (int)dd.pattern;
                                swuki.PatternScale = dd.patternScale;
                                swuki.Antialias = (m_AntiAliasState == AntialiasState.Enabled);
                                RawVector2[] ps = new RawVector2[2];

                                ColorBGRA lineColor = new ColorBGRA(dd.color.ToArgb());
                                swuki.Begin();

                                // With per-vertex colors the step is 1, so consecutive points form
                                // segments and each segment takes the color of its first point.
                                int vertPerPrimitive = 2;
                                if (dd.vertexColors != null)
                                    vertPerPrimitive = 1;
                                // % binds tighter than -, so the bound is len - 0 for step 2 and
                                // len - 1 for step 1. Example with len 4: step 2 draws
                                // (0,1),(2,3); step 1 draws (0,1),(1,2),(2,3).
                                for (int i = 0; i < len - vertPerPrimitive % 2; i += vertPerPrimitive)
                                {
                                    ps[0] = dd.linesV[i];
                                    ps[1] = dd.linesV[i + 1];
                                    if (dd.vertexColors != null)
                                        lineColor = dd.vertexColors[i];
                                    swuki.Draw(ps, lineColor);
                                }
                                swuki.End();
                            }
                        }
                        break;

                    // A thick strip is passed to swuki as one connected point array with the
                    // item's color, copied channel by channel into RawColorBGRA.
                    case DrawDataType2D.lineThickStrip:
                        {
                            if (dd.linesV != null && dd.linesV.Length > 1)
                            {
                                swuki.Width = dd.size;
                                swuki.Pattern = (int)dd.pattern;
                                swuki.PatternScale = dd.patternScale;
                                swuki.Antialias = (m_AntiAliasState == AntialiasState.Enabled);
                                RawColorBGRA lineColor = default(RawColorBGRA);
                                lineColor.A = dd.color.A;
                                lineColor.B = dd.color.B;
                                lineColor.G = dd.color.G;
                                lineColor.R = dd.color.R;
                                swuki.Begin();
                                swuki.Draw(dd.linesV, lineColor);
                                swuki.End();
                            }
                        }
                        break;
                    #endregion
                    #region polygon
                    // Triangles use the first array with at least three vertices, checked in
                    // order: verticesPositions, verticesPositions2, verticesPositionsColor. The
                    // 16-bit indices are preferred, then the 32-bit ones, otherwise the vertices
                    // are drawn unindexed.
                    case DrawDataType2D.TriangleF:
                        {
                            if (dd.verticesPositions != null && dd.verticesPositions.Length >= 3)
                            {
                                if (dd.indices != null)
                                    DrawIndexedPrimitiveVertices<VerticePosition, ushort>(PrimitiveType.TriangleList, dd.verticesPositions, dd.indices);
                                else if (dd.indicesI != null)
                                    DrawIndexedPrimitiveVertices<VerticePosition, uint>(PrimitiveType.TriangleList, dd.verticesPositions, dd.indicesI);
                                else
                                    DrawPrimitiveVertices<VerticePosition>(PrimitiveType.TriangleList, dd.verticesPositions, true);
                            }
                            else if (dd.verticesPositions2 != null && dd.verticesPositions2.Length >= 3)
                            {
                                // With m_IsPrimitiveVerticesPalettedByValue set, swujn is replaced
                                // for this draw by a declaration of a transformed float3 position
                                // at offset 0 and a single float color at offset 12, right after
                                // the 3×4 position bytes.
                                if (m_IsPrimitiveVerticesPalettedByValue)
                                {
                                    if (swujn != null)
                                        swujn.Dispose();
                                    swujn = new VertexDeclaration(swukp, new VertexElement[]
                                    {
                                        new VertexElement(0, 0, DeclarationType.Float3, DeclarationMethod.Default, DeclarationUsage.PositionTransformed, 0),
                                        new VertexElement(0, 12, DeclarationType.Float1, DeclarationMethod.Default, DeclarationUsage.Color, 0),
                                        VertexElement.VertexDeclarationEnd
                                    });
                                }
                                if (dd.indices != null)
                                    DrawIndexedPrimitiveVertices<VerticePosition2, ushort>(PrimitiveType.TriangleList, dd.verticesPositions2, dd.indices);
                                else if (dd.indicesI != null)
                                    DrawIndexedPrimitiveVertices<VerticePosition2, uint>(PrimitiveType.TriangleList, dd.verticesPositions2, dd.indicesI);
                                else
                                    DrawPrimitiveVertices<VerticePosition2>(PrimitiveType.TriangleList, dd.verticesPositions2, true);
                                // Rebuilds swujn from VerticePosition2.VertexElements so later
                                // draws see the usual declaration again.
                                if (m_IsPrimitiveVerticesPalettedByValue)
                                {
                                    swujn.Dispose();
                                    swujn = new VertexDeclaration(swukp, VerticePosition2.VertexElements);
                                }
                            }
                            else if (dd.verticesPositionsColor != null && dd.verticesPositionsColor.Length >= 3)
                            {
                                if (dd.indices != null)
                                    DrawIndexedPrimitiveVertices<VerticePositionColor, ushort>(PrimitiveType.TriangleList, dd.verticesPositionsColor, dd.indices);
                                else if (dd.indicesI != null)
                                    DrawIndexedPrimitiveVertices<VerticePositionColor, uint>(PrimitiveType.TriangleList, dd.verticesPositionsColor, dd.indicesI);
                                else
                                    DrawPrimitiveVertices<VerticePositionColor>(PrimitiveType.TriangleList, dd.verticesPositionsColor, true);
                            }
                        }
                        break;

                    // Textured images bind the texture to stage 0 only while it is set and not
                    // disposed. Without a usable texture the same vertices are drawn with no
                    // binding.
                    case DrawDataType2D.imageXYZWUV:
                        {
                            if (dd.vertexXYZWUVs != null && dd.vertexXYZWUVs.Length >= 3 && dd.texture != null && !dd.texture.IsDisposed)
                            {
                                swukp.SetTexture(0, (dd.texture as RenderingEngine9Texture).Texture);
                                // The fixed-function vertex format matches VertexXYZWUV:
                                // pre-transformed position with RHW, a diffuse color and one
                                // texture coordinate set.
                                swukp.VertexFormat = VertexFormat.PositionRhw | VertexFormat.Diffuse | VertexFormat.Texture1;
                                if (dd.indices != null)
                                    DrawIndexedPrimitiveVertices<VertexXYZWUV, ushort>(PrimitiveType.TriangleList, dd.vertexXYZWUVs, dd.indices);
                                else if (dd.indicesI != null)
                                    DrawIndexedPrimitiveVertices<VertexXYZWUV, uint>(PrimitiveType.TriangleList, dd.vertexXYZWUVs, dd.indicesI);
                                else
                                    DrawPrimitiveVertices<VertexXYZWUV>(PrimitiveType.TriangleList, dd.vertexXYZWUVs, true);
                                // On a Direct3D 9 device, setting VertexFormat replaces the vertex
                                // declaration, so swujn is set back afterwards. The texture is
                                // unbound so later draws don't sample it.
                                swukp.VertexDeclaration = swujn;
                                swukp.SetTexture(0, null);
                            }
                            else if (dd.vertexXYZWUVs != null && dd.vertexXYZWUVs.Length >= 3)
                            {
                                swukp.VertexFormat = VertexFormat.PositionRhw | VertexFormat.Diffuse | VertexFormat.Texture1;
                                if (dd.indices != null)
                                    DrawIndexedPrimitiveVertices<VertexXYZWUV, ushort>(PrimitiveType.TriangleList, dd.vertexXYZWUVs, dd.indices);
                                else if (dd.indicesI != null)
                                    DrawIndexedPrimitiveVertices<VertexXYZWUV, uint>(PrimitiveType.TriangleList, dd.vertexXYZWUVs, dd.indicesI);
                                else
                                    DrawPrimitiveVertices<VertexXYZWUV>(PrimitiveType.TriangleList, dd.vertexXYZWUVs, true);
                                swukp.VertexDeclaration = swujn;
                            }
                        }
                        break;
                    #endregion
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Render DrawData (self-drawn data type)
        /// </summary>
        public override void DrawWith3DDrawData(Arction.RenderingEngine.DrawData drawData)
        {
            #region validity
            // Nothing is drawn without swukp, and anything other than DrawData3D is ignored.
            if (swukp == null)
                return;
            if (!(drawData is DrawData3D dd))
                return;
            #endregion
            // DrawWith3DVNDD receives true only when dd has no vertexBuffer.
            if(dd.vertexBuffer == null)
            {
                DrawWith3DVNDD(dd, true);
                return;
            }

            DrawWith3DVNDD(dd, false);
        }
        #endregion Overrides
    }
}
