using System;
using System.ComponentModel.Composition;

using SharpDX;
#if(UNIT_TESTS == false)
using Arction.RenderingEngine;
using Arction.RenderingDefinitions;
#endif
namespace Arction.RenderingEngine9
{
	public partial class RenderingEngine9 : RenderingEngineBase
	{
		public override bool IsMouseOverTriangleDrawData(DrawData data, float x, float y, float tolerance, out int triangleHitIndex)
		{
		   triangleHitIndex = -1;
			if(float.IsNaN(x))
				return false;

            DrawData2D9 data9 = data as DrawData2D9;
			if(data9 == null)
				return false;

			Vector3 p1 = new Vector3();
			p1.Z = 0;
			Vector3 p2 = new Vector3();
			p2.Z = 0;
			Vector3 p3 = new Vector3();
			p3.Z = 0;
			Vector3 testPoint = new Vector3();
			testPoint.X = x;
			testPoint.Y = y;
			testPoint.Z = 0;

			switch(data9.primitiveType)
			{
					#region Triangles 2D Vertices 0, 1 and 2
				case DrawDataType2D.Triangles0 :
					if(data9.vertices0 != null && data9.vertices0.Length >= 3)
					{
						if(data9.indices32 != null)
						{
							uint[] indices = data9.indices32;
							Vertices0[] vertices = data9.vertices0;
							int indCount = indices.Length;
							for(int i = 0; i < indCount; i += 3)
							{
								if(x < vertices[indices[i]].m_x && x < vertices[indices[i + 1]].m_x && x < vertices[indices[i + 2]].m_x)
									continue;
								if(vertices[indices[i]].m_x < x && vertices[indices[i + 1]].m_x < x && vertices[indices[i + 2]].m_x < x)
									continue;
								if(y < vertices[indices[i]].m_y && y < vertices[indices[i + 1]].m_y && y < vertices[indices[i + 2]].m_y)
									continue;
								if(vertices[indices[i]].m_y < y && vertices[indices[i + 1]].m_y < y && vertices[indices[i + 2]].m_y < y)
									continue;

								p1.X = vertices[indices[i]].m_x;
								p1.Y = vertices[indices[i]].m_y;

								p2.X = vertices[indices[i + 1]].m_x;
								p2.Y = vertices[indices[i + 1]].m_y;

								p3.X = vertices[indices[i + 2]].m_x;
								p3.Y = vertices[indices[i + 2]].m_y;

								if(CheckIfPointIsInsideTriangle(p1, p2, p3, testPoint, tolerance))
								{
									triangleHitIndex = i / 3;
									return true;
								}
							}
						}
						else if (data9.indices16 != null)
						{
							ushort[] indices = data9.indices16;
							Vertices0[] vertices = data9.vertices0;
							int indCount = indices.Length;
							for(int i = 0; i < indCount; i += 3)
							{
								if(x < vertices[indices[i]].m_x && x < vertices[indices[i + 1]].m_x && x < vertices[indices[i + 2]].m_x)
									continue;
								if(vertices[indices[i]].m_x < x && vertices[indices[i + 1]].m_x < x && vertices[indices[i + 2]].m_x < x)
									continue;
								if(y < vertices[indices[i]].m_y && y < vertices[indices[i + 1]].m_y && y < vertices[indices[i + 2]].m_y)
									continue;
								if(vertices[indices[i]].m_y < y && vertices[indices[i + 1]].m_y < y && vertices[indices[i + 2]].m_y < y)
									continue;

								p1.X = vertices[indices[i]].m_x;
								p1.Y = vertices[indices[i]].m_y;

								p2.X = vertices[indices[i + 1]].m_x;
								p2.Y = vertices[indices[i + 1]].m_y;

								p3.X = vertices[indices[i + 2]].m_x;
								p3.Y = vertices[indices[i + 2]].m_y;

								if(CheckIfPointIsInsideTriangle(p1, p2, p3, testPoint, tolerance))
								{
									triangleHitIndex = i / 3;
									return true;
								}
							}
						}
						else
						{
							Vertices0[] vertices = data9.vertices0;
							int indCount = data9.vertices0.Length;
							for(int i = 0; i < indCount; i += 3)
							{
								if(x < vertices[i].m_x && x < vertices[i + 1].m_x && x < vertices[i + 2].m_x)
									continue;
								if(vertices[i].m_x < x && vertices[i + 1].m_x < x && vertices[i + 2].m_x < x)
									continue;
								if(y < vertices[i].m_y && y < vertices[i + 1].m_y && y < vertices[i + 2].m_y)
									continue;
								if(vertices[i].m_y < y && vertices[i + 1].m_y < y && vertices[i + 2].m_y < y)
									continue;

								p1.X = vertices[i].m_x;
								p1.Y = vertices[i].m_y;

								p2.X = vertices[i + 1].m_x;
								p2.Y = vertices[i + 1].m_y;

								p3.X = vertices[i + 2].m_x;
								p3.Y = vertices[i + 2].m_y;

								if(CheckIfPointIsInsideTriangle(p1, p2, p3, testPoint, tolerance))
								{
									triangleHitIndex = i / 3;
									return true;
								}
							}
						}
					}
					else if(data9.vertices1 != null && data9.vertices1.Length >= 3)
					{
						Vertices1[] vertices = data9.vertices1;
						if(data9.indices32 != null)
						{
							uint[] indices = data9.indices32;
							int indCount = indices.Length;
							for(int i = 0; i < indCount; i += 3)
							{
								if(x < vertices[indices[i]].m_x && x < vertices[indices[i + 1]].m_x && x < vertices[indices[i + 2]].m_x)
									continue;
								if(vertices[indices[i]].m_x < x && vertices[indices[i + 1]].m_x < x && vertices[indices[i + 2]].m_x < x)
									continue;
								if(y < vertices[indices[i]].m_y && y < vertices[indices[i + 1]].m_y && y < vertices[indices[i + 2]].m_y)
									continue;
								if(vertices[indices[i]].m_y < y && vertices[indices[i + 1]].m_y < y && vertices[indices[i + 2]].m_y < y)
									continue;

								p1.X = vertices[indices[i]].m_x;
								p1.Y = vertices[indices[i]].m_y;

								p2.X = vertices[indices[i + 1]].m_x;
								p2.Y = vertices[indices[i + 1]].m_y;

								p3.X = vertices[indices[i + 2]].m_x;
								p3.Y = vertices[indices[i + 2]].m_y;

								if(CheckIfPointIsInsideTriangle(p1, p2, p3, testPoint, tolerance))
								{
									triangleHitIndex = i / 3;
									return true;
								}
							}
						}
						else if (data9.indices16 != null)
						{
							ushort[] indices = data9.indices16;
							int indCount = indices.Length;
							for(int i = 0; i < indCount; i += 3)
							{
								if(x < vertices[indices[i]].m_x && x < vertices[indices[i + 1]].m_x && x < vertices[indices[i + 2]].m_x)
									continue;
								if(vertices[indices[i]].m_x < x && vertices[indices[i + 1]].m_x < x && vertices[indices[i + 2]].m_x < x)
									continue;
								if(y < vertices[indices[i]].m_y && y < vertices[indices[i + 1]].m_y && y < vertices[indices[i + 2]].m_y)
									continue;
								if(vertices[indices[i]].m_y < y && vertices[indices[i + 1]].m_y < y && vertices[indices[i + 2]].m_y < y)
									continue;

								p1.X = vertices[indices[i]].m_x;
								p1.Y = vertices[indices[i]].m_y;

								p2.X = vertices[indices[i + 1]].m_x;
								p2.Y = vertices[indices[i + 1]].m_y;

								p3.X = vertices[indices[i + 2]].m_x;
								p3.Y = vertices[indices[i + 2]].m_y;

								if(CheckIfPointIsInsideTriangle(p1, p2, p3, testPoint, tolerance))
								{
									triangleHitIndex = i / 3;
									return true;
								}
							}
						}
						else
						{
							int indCount = vertices.Length;
							for(int i = 0; i < indCount; i += 3)
							{
								if(x < vertices[i].m_x && x < vertices[i + 1].m_x && x < vertices[i + 2].m_x)
									continue;
								if(vertices[i].m_x < x && vertices[i + 1].m_x < x && vertices[i + 2].m_x < x)
									continue;
								if(y < vertices[i].m_y && y < vertices[i + 1].m_y && y < vertices[i + 2].m_y)
									continue;
								if(vertices[i].m_y < y && vertices[i + 1].m_y < y && vertices[i + 2].m_y < y)
									continue;

								p1.X = vertices[i].m_x;
								p1.Y = vertices[i].m_y;

								p2.X = vertices[i + 1].m_x;
								p2.Y = vertices[i + 1].m_y;

								p3.X = vertices[i + 2].m_x;
								p3.Y = vertices[i + 2].m_y;

								if(CheckIfPointIsInsideTriangle(p1, p2, p3, testPoint, tolerance))
								{
									triangleHitIndex = i / 3;
									return true;
								}
							}
						}
					}
					else if(data9.vertices2 != null && data9.vertices2.Length >= 3)
					{
						Vertices2[] vertices = data9.vertices2;
						if(data9.indices32 != null)
						{
							uint[] indices = data9.indices32;
							int indCount = indices.Length;
							for(int i = 0; i < indCount; i += 3)
							{
								if(x < vertices[indices[i]].m_x && x < vertices[indices[i + 1]].m_x && x < vertices[indices[i + 2]].m_x)
									continue;
								if(vertices[indices[i]].m_x < x && vertices[indices[i + 1]].m_x < x && vertices[indices[i + 2]].m_x < x)
									continue;
								if(y < vertices[indices[i]].m_y && y < vertices[indices[i + 1]].m_y && y < vertices[indices[i + 2]].m_y)
									continue;
								if(vertices[indices[i]].m_y < y && vertices[indices[i + 1]].m_y < y && vertices[indices[i + 2]].m_y < y)
									continue;

								p1.X = vertices[indices[i]].m_x;
								p1.Y = vertices[indices[i]].m_y;

								p2.X = vertices[indices[i + 1]].m_x;
								p2.Y = vertices[indices[i + 1]].m_y;

								p3.X = vertices[indices[i + 2]].m_x;
								p3.Y = vertices[indices[i + 2]].m_y;

								if(CheckIfPointIsInsideTriangle(p1, p2, p3, testPoint, tolerance))
								{
									triangleHitIndex = i / 3;
									return true;
								}
							}
						}
						else if (data9.indices16 != null)
						{
							ushort[] indices = data9.indices16;
							int indCount = indices.Length;
							for(int i = 0; i < indCount; i += 3)
							{
								if(x < vertices[indices[i]].m_x && x < vertices[indices[i + 1]].m_x && x < vertices[indices[i + 2]].m_x)
									continue;
								if(vertices[indices[i]].m_x < x && vertices[indices[i + 1]].m_x < x && vertices[indices[i + 2]].m_x < x)
									continue;
								if(y < vertices[indices[i]].m_y && y < vertices[indices[i + 1]].m_y && y < vertices[indices[i + 2]].m_y)
									continue;
								if(vertices[indices[i]].m_y < y && vertices[indices[i + 1]].m_y < y && vertices[indices[i + 2]].m_y < y)
									continue;

								p1.X = vertices[indices[i]].m_x;
								p1.Y = vertices[indices[i]].m_y;

								p2.X = vertices[indices[i + 1]].m_x;
								p2.Y = vertices[indices[i + 1]].m_y;

								p3.X = vertices[indices[i + 2]].m_x;
								p3.Y = vertices[indices[i + 2]].m_y;

								if(CheckIfPointIsInsideTriangle(p1, p2, p3, testPoint, tolerance))
								{
									triangleHitIndex = i / 3;
									return true;
								}
							}
						}
						else
						{
							int indCount = vertices.Length;
							for(int i = 0; i < indCount; i += 3)
							{
								if(x < vertices[i].m_x && x < vertices[i + 1].m_x && x < vertices[i + 2].m_x)
									continue;
								if(vertices[i].m_x < x && vertices[i + 1].m_x < x && vertices[i + 2].m_x < x)
									continue;
								if(y < vertices[i].m_y && y < vertices[i + 1].m_y && y < vertices[i + 2].m_y)
									continue;
								if(vertices[i].m_y < y && vertices[i + 1].m_y < y && vertices[i + 2].m_y < y)
									continue;

								p1.X = vertices[i].m_x;
								p1.Y = vertices[i].m_y;

								p2.X = vertices[i + 1].m_x;
								p2.Y = vertices[i + 1].m_y;

								p3.X = vertices[i + 2].m_x;
								p3.Y = vertices[i + 2].m_y;

								if(CheckIfPointIsInsideTriangle(p1, p2, p3, testPoint, tolerance))
								{
									triangleHitIndex = i / 3;
									return true;
								}
							}
						}
					}
					break;
					#endregion

					#region Triangles 2D Vertices 4
				case DrawDataType2D.Triangles4 :
					if(data9.vertices4 != null && data9.vertices4.Length >= 3)
					{
						Vertices4[] vertices = data9.vertices4;
						if(data9.indices32 != null)
						{
							uint[] indices = data9.indices32;
							int indCount = indices.Length;
							for(int i = 0; i < indCount; i += 3)
							{
								if(x < vertices[indices[i]].m_x && x < vertices[indices[i + 1]].m_x && x < vertices[indices[i + 2]].m_x)
									continue;
								if(vertices[indices[i]].m_x < x && vertices[indices[i + 1]].m_x < x && vertices[indices[i + 2]].m_x < x)
									continue;
								if(y < vertices[indices[i]].m_y && y < vertices[indices[i + 1]].m_y && y < vertices[indices[i + 2]].m_y)
									continue;
								if(vertices[indices[i]].m_y < y && vertices[indices[i + 1]].m_y < y && vertices[indices[i + 2]].m_y < y)
									continue;

								p1.X = vertices[indices[i]].m_x;
								p1.Y = vertices[indices[i]].m_y;

								p2.X = vertices[indices[i + 1]].m_x;
								p2.Y = vertices[indices[i + 1]].m_y;

								p3.X = vertices[indices[i + 2]].m_x;
								p3.Y = vertices[indices[i + 2]].m_y;

								if(CheckIfPointIsInsideTriangle(p1, p2, p3, testPoint, tolerance))
								{
									triangleHitIndex = i / 3;
									return true;
								}
							}
						}
						else if (data9.indices16 != null)
						{
							ushort[] indices = data9.indices16;
							int indCount = indices.Length;
							for(int i = 0; i < indCount; i += 3)
							{
								if(x < vertices[indices[i]].m_x && x < vertices[indices[i + 1]].m_x && x < vertices[indices[i + 2]].m_x)
									continue;
								if(vertices[indices[i]].m_x < x && vertices[indices[i + 1]].m_x < x && vertices[indices[i + 2]].m_x < x)
									continue;
								if(y < vertices[indices[i]].m_y && y < vertices[indices[i + 1]].m_y && y < vertices[indices[i + 2]].m_y)
									continue;
								if(vertices[indices[i]].m_y < y && vertices[indices[i + 1]].m_y < y && vertices[indices[i + 2]].m_y < y)
									continue;

								p1.X = vertices[indices[i]].m_x;
								p1.Y = vertices[indices[i]].m_y;

								p2.X = vertices[indices[i + 1]].m_x;
								p2.Y = vertices[indices[i + 1]].m_y;

								p3.X = vertices[indices[i + 2]].m_x;
								p3.Y = vertices[indices[i + 2]].m_y;

								if(CheckIfPointIsInsideTriangle(p1, p2, p3, testPoint, tolerance))
								{
									triangleHitIndex = i / 3;
									return true;
								}
							}
						}
						else
						{
							int indCount = vertices.Length;
							for(int i = 0; i < indCount; i += 3)
							{
								if(x < vertices[i].m_x && x < vertices[i + 1].m_x && x < vertices[i + 2].m_x)
									continue;
								if(vertices[i].m_x < x && vertices[i + 1].m_x < x && vertices[i + 2].m_x < x)
									continue;
								if(y < vertices[i].m_y && y < vertices[i + 1].m_y && y < vertices[i + 2].m_y)
									continue;
								if(vertices[i].m_y < y && vertices[i + 1].m_y < y && vertices[i + 2].m_y < y)
									continue;

								p1.X = vertices[i].m_x;
								p1.Y = vertices[i].m_y;

								p2.X = vertices[i + 1].m_x;
								p2.Y = vertices[i + 1].m_y;

								p3.X = vertices[i + 2].m_x;
								p3.Y = vertices[i + 2].m_y;

								if(CheckIfPointIsInsideTriangle(p1, p2, p3, testPoint, tolerance))
								{
									triangleHitIndex = i / 3;
									return true;
								}
							}
						}
					}
					break;
					#endregion
			}

			return false;
		}

		public override bool IsMouseOverVolumeData(VolumeData drawData, float x, float y, Ray pickRay, Vector3[] aV3NormalTextured, Vector3[] aV3NormalNonTextured, out float distance, bool returnFirst)
		{
			distance = 0;
			return false;
		}

		public override bool IsMouseOverEngineMesh(EngineMesh mesh, float x, float y, Ray pickRay, out float distance, out EngineMesh mouseOverMesh)
		{
            distance = float.MaxValue;
            mouseOverMesh = null;
            DrawData9 drawData9 = (DrawData9)mesh.DrawData;
            if (drawData9 == null)
                return false;
            EngineMesh currMesh = mesh;
            uint vertexCount = 0;
            while (currMesh != null)
            {
                //Find vertices
                drawData9 = (DrawData9)currMesh.DrawData;
                if (drawData9 == null)
                {
                    currMesh = currMesh.Next;
                    continue;
                }
                int count = 0;
                if (0 < drawData9.indexCount)
                    count = drawData9.indexCount;
                else
                {
                    if (drawData9.vertices6 != null)
                        count = drawData9.vertices6.Length;
                    else if (drawData9.vertices3 != null)
                        count = drawData9.vertices3.Length;
                    else if (drawData9.vertices0 != null)
                        count = drawData9.vertices0.Length;
                }

            if (drawData9.DrawType == DrawDataType3D.Triangles0 || drawData9.DrawType == DrawDataType3D.Triangles2)
            {
                //Solid surface transparent or not does not matter

                Vector3 intersection;
                Vector3 intersectionFinal = new Vector3();
                float collisionDistance = float.MaxValue;
                float bestCollisionDistance = float.MaxValue;

                //Run through Vertices
                for (uint i = 0; i < count - 2; i += 3)
                {
                    uint o1 = i;
                    uint o2 = i + 1;
                    uint o3 = i + 2;

                    if (drawData9.indices16 != null)
                    {
                        o1 = drawData9.indices16[i];
                        o2 = drawData9.indices16[i + 1];
                        o3 = drawData9.indices16[i + 2];
                    }
                    else if (drawData9.indices32 != null)
                    {
                        o1 = drawData9.indices32[i];
                        o2 = drawData9.indices32[i + 1];
                        o3 = drawData9.indices32[i + 2];
                    }
                    Vector3 p1, p2, p3;
                    if (drawData9.vertices6 != null)
                    {
                        p1 = drawData9.vertices6[o1].m_pos;
                        p2 = drawData9.vertices6[o2].m_pos;
                        p3 = drawData9.vertices6[o3].m_pos;
                    }
                    else if (drawData9.vertices3 != null)
                    {
                        p1 = drawData9.vertices3[o1].m_pos;
                        p2 = drawData9.vertices3[o2].m_pos;
                        p3 = drawData9.vertices3[o3].m_pos;
                    }
                    else if (drawData9.vertices0 != null)
                    {
                        p1 = drawData9.vertices0[o1].m_pos;
                        p2 = drawData9.vertices0[o2].m_pos;
                        p3 = drawData9.vertices0[o3].m_pos;
                    }
                    else
                    {
                        p1 = p2 = p3 = new Vector3();
                    }

                    intersection = CheckIntersectionPoint(mesh, ref pickRay, ref collisionDistance, ref mouseOverMesh, vertexCount + o1, ref p1, ref p2, ref p3);
                    if (collisionDistance < bestCollisionDistance)
                    {
                        bestCollisionDistance = collisionDistance;
                        intersectionFinal = intersection;
                    }
                }

                if (bestCollisionDistance < float.MaxValue)
                {
                    //Calculate manually because collisionDistance is not precise
                    Vector3 collisionPointModelCoordinates = new Vector3();
                    Vector3.TransformCoordinate(ref intersectionFinal, ref swuhu, out collisionPointModelCoordinates);

                    if (collisionPointModelCoordinates.X != 0 ||
                        collisionPointModelCoordinates.Y != 0 ||
                        collisionPointModelCoordinates.Z != 0)
                    {
                        distance = (float)Math.Sqrt(Math.Pow(collisionPointModelCoordinates.X - m_eyePosition.X, 2) + Math.Pow(collisionPointModelCoordinates.Y - m_eyePosition.Y, 2) + Math.Pow(collisionPointModelCoordinates.Z - m_eyePosition.Z, 2));
                    }

                }

            }

            vertexCount += (uint)count;
            currMesh = currMesh.Next;

                }

            return distance < float.MaxValue;
		}

		public override float IsMouseOver3DPieSlice(bool explode, Vector3 translation, DrawData pieDrawData, ref Ray pickRay, Vector3 vCamera, out Vector3 collisionPoint, out float collisionDistance)
		{
			float bestCollisionDistance = float.MaxValue, collisionDistanceTest;
			Vector3 tmp;
			collisionDistance = -1;
			collisionPoint = new Vector3();
			DrawData9 drawData9 = pieDrawData as DrawData9;
			if(drawData9!=null)
			{
                
				int count = 0;
                Vector3 v1;
				if(drawData9.indices32 != null)
				{
					count = drawData9.indices32.Length;
					for(int i = 0; i < count; i += 3)
					{
                        v1 = drawData9.vertices3[drawData9.indices32[i]].m_norm;
                        if (!(vCamera.X * v1.X + vCamera.Y * v1.Y + vCamera.Z * v1.Z < 0)) {
					        if(explode)
						    {
	                            //Approach: as triangle scene is moved to +10 or -10 to x,y and z -> just move triangle -10or +10 in oposite direction before mouse test...
	    						Matrix translationMatrix = SharpDX.Matrix.Translation(new Vector3(-translation.X, -translation.Y, -translation.Z));
                                Vector3 modelPickRayPos;
						    	Vector3.TransformCoordinate(ref pickRay.Position, ref translationMatrix, out modelPickRayPos);
					    		Ray pickRayModel = new Ray(modelPickRayPos,pickRay.Direction);

                                if (pickRayModel.Intersects(ref drawData9.vertices3[drawData9.indices32[i]].m_pos, ref drawData9.vertices3[drawData9.indices32[i + 1]].m_pos, ref drawData9.vertices3[drawData9.indices32[i + 2]].m_pos, out tmp))
							    {
								    collisionDistanceTest = Vector3.Distance(modelPickRayPos, tmp);
								    if(collisionDistanceTest < bestCollisionDistance)
								    {
                                        Vector3 point1 = drawData9.vertices3[drawData9.indices32[i]].m_pos;
                                        Vector3 point2 = drawData9.vertices3[drawData9.indices32[i + 1]].m_pos;
                                        Vector3 point3 = drawData9.vertices3[drawData9.indices32[i + 2]].m_pos;
                                        DistanceToTriangle(ref pickRayModel, ref point1, ref point2, ref point3, ref vCamera, out collisionPoint, out collisionDistance);
									    bestCollisionDistance = collisionDistanceTest;
								    }
							    }
						    }
						    else
						    {
							    if(pickRay.Intersects(ref drawData9.vertices3[drawData9.indices32[i]].m_pos, ref drawData9.vertices3[drawData9.indices32[i + 1]].m_pos, ref drawData9.vertices3[drawData9.indices32[i + 2]].m_pos, out tmp))
							    {
								    collisionDistanceTest = Vector3.Distance(pickRay.Position, tmp);
    								if(collisionDistanceTest < bestCollisionDistance)
								    {
                                        Vector3 point1 = drawData9.vertices3[drawData9.indices32[i]].m_pos;
                                        Vector3 point2 = drawData9.vertices3[drawData9.indices32[i + 1]].m_pos;
                                        Vector3 point3 = drawData9.vertices3[drawData9.indices32[i + 2]].m_pos;
                                        DistanceToTriangle(ref pickRay, ref point1, ref point2, ref point3, ref vCamera, out collisionPoint, out collisionDistance);
									    bestCollisionDistance = collisionDistanceTest;
								    }
							    }
						    }
                        }
					}
				}
				else if (drawData9.indices16 != null)
				{
					count = drawData9.indices16.Length;
					for(int i = 0; i < count; i += 3)
					{
                        v1 = drawData9.vertices3[drawData9.indices16[i]].m_norm;
                        if (!(vCamera.X * v1.X + vCamera.Y * v1.Y + vCamera.Z * v1.Z < 0))  {
					        if(explode)
					        {
	                            //Approach: as triangle scene is moved to +10 or -10 to x,y and z -> just move triangle -10or +10 in oposite direction before mouse test...
	    						Matrix translationMatrix = SharpDX.Matrix.Translation(new Vector3(-translation.X, -translation.Y, -translation.Z));
                                Vector3 modelPickRayPos;
						    	Vector3.TransformCoordinate(ref pickRay.Position, ref translationMatrix, out modelPickRayPos);
					    		Ray pickRayModel = new Ray(modelPickRayPos,pickRay.Direction);

						    	if(pickRayModel.Intersects(ref drawData9.vertices3[drawData9.indices16[i]].m_pos, ref drawData9.vertices3[drawData9.indices16[i + 1]].m_pos, ref drawData9.vertices3[drawData9.indices16[i + 2]].m_pos, out tmp))
						    	{
									collisionDistanceTest = Vector3.Distance(modelPickRayPos, tmp);
									if(collisionDistanceTest < bestCollisionDistance)
									{
                                        Vector3 point1 = drawData9.vertices3[drawData9.indices16[i]].m_pos;
                                        Vector3 point2 = drawData9.vertices3[drawData9.indices16[i + 1]].m_pos;
                                        Vector3 point3 = drawData9.vertices3[drawData9.indices16[i + 2]].m_pos;
                                        DistanceToTriangle(ref pickRayModel, ref point1, ref point2, ref point3, ref vCamera, out collisionPoint, out collisionDistance);
                                        bestCollisionDistance = collisionDistanceTest;
									}
								}
							}
							else
							{
    							if(pickRay.Intersects(ref drawData9.vertices3[drawData9.indices16[i]].m_pos, ref drawData9.vertices3[drawData9.indices16[i + 1]].m_pos, ref drawData9.vertices3[drawData9.indices16[i + 2]].m_pos, out tmp))
								{
									collisionDistanceTest = Vector3.Distance(pickRay.Position, tmp);
									if(collisionDistanceTest < bestCollisionDistance)
									{
                                        Vector3 point1 = drawData9.vertices3[drawData9.indices16[i]].m_pos;
                                        Vector3 point2 = drawData9.vertices3[drawData9.indices16[i + 1]].m_pos;
                                        Vector3 point3 = drawData9.vertices3[drawData9.indices16[i + 2]].m_pos;
                                        DistanceToTriangle(ref pickRay, ref point1, ref point2, ref point3, ref vCamera, out collisionPoint, out collisionDistance);
                                        bestCollisionDistance = collisionDistanceTest;
                                    }
                                }
							}
						}
					}
				}
				else if (drawData9.vertices3 != null && drawData9.DrawType == DrawDataType3D.Triangles0)
				{
					count = drawData9.vertices3.Length;
					for(int i = 0; i < count; i += 3)
					{
                        v1 = drawData9.vertices3[i].m_norm;
                        if (!(vCamera.X * v1.X + vCamera.Y * v1.Y + vCamera.Z * v1.Z < 0)) {
						    if(explode)
						    {
								//Approach: as triangle scene is moved to +10 or -10 to x,y and z -> just move triangle -10or +10 in oposite direction before mouse test...
								Matrix translationMatrix = SharpDX.Matrix.Translation(new Vector3(-translation.X, -translation.Y, -translation.Z));
                                Vector3 modelPickRayPos;
								Vector3.TransformCoordinate(ref pickRay.Position, ref translationMatrix, out modelPickRayPos);
								Ray pickRayModel = new Ray(modelPickRayPos,pickRay.Direction);

								if(pickRayModel.Intersects(ref drawData9.vertices3[i].m_pos, ref drawData9.vertices3[i + 1].m_pos, ref drawData9.vertices3[i + 2].m_pos, out tmp))
								{
									collisionDistanceTest = Vector3.Distance(modelPickRayPos, tmp);                                    
									if(collisionDistanceTest < bestCollisionDistance)
									{
                                        Vector3 point1 = drawData9.vertices3[i].m_pos;
                                        Vector3 point2 = drawData9.vertices3[i + 1].m_pos;
                                        Vector3 point3 = drawData9.vertices3[i + 2].m_pos;
                                        DistanceToTriangle(ref pickRayModel, ref point1, ref point2, ref point3, ref vCamera, out collisionPoint, out collisionDistance);
                                        bestCollisionDistance = collisionDistanceTest;
                                    }
						        }
                            }
						    else
						    {
							    if(pickRay.Intersects(ref drawData9.vertices3[i].m_pos, ref drawData9.vertices3[i + 1].m_pos, ref drawData9.vertices3[i + 2].m_pos, out tmp))
							    {
								    collisionDistanceTest = Vector3.Distance(pickRay.Position, tmp);                                   
								    if(collisionDistanceTest < bestCollisionDistance)
								    {
                                        Vector3 point1 = drawData9.vertices3[i].m_pos;
                                        Vector3 point2 = drawData9.vertices3[i + 1].m_pos;
                                        Vector3 point3 = drawData9.vertices3[i + 2].m_pos;

                                        DistanceToTriangle(ref pickRay, ref point1, ref point2, ref point3, ref vCamera, out collisionPoint, out collisionDistance);
                                        bestCollisionDistance = collisionDistanceTest;
								    }
						        }
						    }
						}
					}
				}
			}
			return bestCollisionDistance;
		}
	}
}
