/*
 * A UI Image that replaces its quad with a grid of numVertsX by numVertsY vertices and moves them
 * with sine and cosine waves, like a waving flag. On the first mesh build in play mode it records
 * the position and UV bounds of the base mesh, then builds the grid positions, UVs and triangle
 * indices, which every later build reuses. Update calls UpdateGeometry each frame, and that leads
 * Unity to call OnPopulateMesh, where DoFlagWave places the vertices for the current time. Grid
 * size is read only at that first build.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class FlagImage : Image
{
       [SerializeField] public int numVertsX = 6;
       [SerializeField] public int numVertsY = 6;
       [SerializeField] public float speedX = 5.0f;
       [SerializeField] public float speedY = 5.0f;
       [SerializeField] public float waveLengthX = 1.0f;
       [SerializeField] public float waveLengthY = 1.0f;
       [SerializeField] public float amplitudeX = 2.0f;
       [SerializeField] public float amplitudeY = 3.0f;
       [SerializeField] public float offsetScale;

		float minX;
		float maxX;
		float minY;
		float maxY;

		float minU;
		float maxU;
		float minV;
		float maxV;

		List<UIVertex> originalVerts = new List<UIVertex>();

		List<Vector3> gridVerts;
		List<int> gridIndices;
		List<Vector2> gridUvs;

		/// <summary>
		/// Cleared in OnPopulateMesh right after FirstTime has built the grid.
		/// </summary>
		bool firstTime = true;

		void Update()
		{
			UpdateGeometry();
		}
		void FirstTime(VertexHelper vh)
		{
			originalVerts = new List<UIVertex>();
			vh.GetUIVertexStream(originalVerts);

			// Starting values of ±999999 let the first vertex set all eight bounds. This works as
			// long as the real coordinates fall inside that range.
			minU = 999999f;
			maxU = -999999f;
			minV = 999999f;
			maxV = -999999f;
			minX = 999999f;
			maxX = -999999f;
			minY = 999999f;
			maxY = -999999f;
			foreach(UIVertex v in originalVerts)
			{
				UIVertex o = v;
				if(o.position.x>maxX)
				{
					maxX = o.position.x;
				}
				if(o.position.x<minX)
				{
					minX = o.position.x;
				}
				if(o.position.y>maxY)
				{
					maxY = o.position.y;
				}
				if(o.position.y<minY)
				{
					minY = o.position.y;
				}

				if(o.uv0.x>maxU)
				{
					maxU = o.uv0.x;
				}
				if(o.uv0.x<minU)
				{
					minU = o.uv0.x;
				}
				if(o.uv0.y>maxV)
				{
					maxV = o.uv0.y;
				}
				if(o.uv0.y<minV)
				{
					minV = o.uv0.y;
				}
			}

			gridVerts = new List<Vector3>();
			gridIndices = new List<int>();
			gridUvs = new List<Vector2>();

			for(int y=0;y<numVertsY;y++)
			{
				for(int x=0;x<numVertsX;x++)
				{

					float x0 = TNUtils.ScaleTo(minX,maxX, 0 , numVertsX-1 , x );
					float y0 = TNUtils.ScaleTo(minY,maxY, 0 , numVertsY-1 , y );
					gridVerts.Add( new Vector3(x0,y0,0));

					float gu0 = TNUtils.ScaleTo(minU,maxU, 0 , numVertsX-1 , x );
					float gv0 = TNUtils.ScaleTo(minV,maxV, 0 , numVertsY-1 , y );
					gridUvs.Add( new Vector2(gu0,gv0));
				}
			}
			// Each cell of the grid becomes two triangles. With the default 6 by 6 grid that is 5
			// × 5 cells × 6 = 150 indices. Cell (0,0) uses vertices 0,1,6 and then 1,7,6.
			for(int y=0;y<numVertsY-1;y++)			
			{
				for(int x=0;x<numVertsX-1;x++)
				{

					gridIndices.Add( CalcVertIndex(x,y) );
					gridIndices.Add( CalcVertIndex(x+1,y) );
					gridIndices.Add( CalcVertIndex(x,y+1) );

					gridIndices.Add( CalcVertIndex(x+1,y) );
					gridIndices.Add( CalcVertIndex(x+1,y+1) );
					gridIndices.Add( CalcVertIndex(x,y+1) );
				}
			}
		}
		/// <summary>
		/// Vertices are numbered row by row. For example, (2,3) with numVertsX 6 gives 3 × 6 + 2 =
		/// 20.
		/// </summary>
		int CalcVertIndex(int x, int y)
		{
			return y * numVertsX + x;
		}

		protected override void OnPopulateMesh(VertexHelper vh)
		{
			base.OnPopulateMesh(vh);

			// In edit mode the base mesh is left as it is, and the grid is built only in play
			// mode.
			if(!Application.isPlaying)
				return;

			if(firstTime)
			{
				FirstTime(vh);
				firstTime = false;

			}
			DoFlagWave (vh);

		}
		void DoFlagWave(VertexHelper vh)
		{
			List<UIVertex> newVerts = new List<UIVertex>();

			float t = Time.timeSinceLevelLoad;

			for(int y=0;y<numVertsY;y++)
			{
				for(int x=0;x<numVertsX;x++)
				{
					// The first original vertex is copied (UIVertex is a struct) so its other
					// data, such as color, carries over. Only its position and UV are replaced.
					// This needs the base mesh to have at least one vertex.
					UIVertex o = originalVerts[0];

					int i = CalcVertIndex(x,y);

					// The shift computed from row y goes into the x component, and the shift from
					// column x goes into the y component. So every vertex in a row moves by the
					// same horizontal amount, and every vertex in a column by the same vertical
					// amount. With the defaults at t = 0, vertex (0,0) moves by (sin 0 × 3, cos 0
					// × 2) = (0, 2).
					float offsetY = Mathf.Sin((t +(waveLengthY*y)) * speedY)*amplitudeY;
					float offsetX = Mathf.Cos((t +(waveLengthX*x)) * speedX)*amplitudeX;
					o.position = gridVerts[i] + new Vector3(offsetY,offsetX,0);


					o.uv0 = gridUvs[i];

					newVerts.Add(o);
				}
			}


			// The base mesh is removed, so only the grid is drawn.
			vh.Clear();

			vh.AddUIVertexStream( newVerts, gridIndices );

		}

		/// <summary>
		/// Moves each grid vertex by RandBetweenFloat(-10, 10) in x and in y. It uses the local
		/// offsetScale of 10, not the serialized field of the same name.
		/// </summary>
		void DoRandomShuffleVerts(VertexHelper vh)
		{
			List<UIVertex> newVerts = new List<UIVertex>();


			for(int i=0;i<gridVerts.Count;i++)
			{
				UIVertex o = originalVerts[0];

				float offsetScale = 10f;
				Vector3 offset = new Vector3(TNRandom.RandBetweenFloat(-offsetScale,offsetScale), 
				                             TNRandom.RandBetweenFloat(-offsetScale,offsetScale), 
				                             0 );
				                             o.position = gridVerts[i] + offset;

				o.uv0 = gridUvs[i];

				newVerts.Add(o);
			}


			vh.Clear();

			vh.AddUIVertexStream( newVerts, gridIndices );
			
		}
	}
