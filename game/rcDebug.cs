/*
 * Collects debug shapes and text into per-kind lists during a frame, then replays them through
 * rcGL when Draw is called. Each list is a two-slot array. For 3D shapes, slot 0 is depth-tested
 * and slot 1 draws over everything. For 2D items, slot 0 uses pixel positions and slot 1
 * homogeneous ones. Text boxes push their own rects, lines and text into these lists at the start
 * of Draw, so they render in that same pass. Only Clear empties the shape lists, so between Clear
 * calls every added shape is drawn again on each Draw.
 */
using UnityEngine;
using System.Collections.Generic;

/**************************************************************
 * Encapsulates all DEBUG drawing functonality 
 * 
 * - Wireframe 3D.          EG Lines, Cubes, Circles, Spheres
 * - Filled 3D.             EG Cubes, Axes
 * - Wireframe 2D.          EG Lines
 * - Filled 2D.             EG Rects
 * - Text 2D.               Simple Text always on screen 
**************************************************************/

public class rcDebug
{	
	//======================================================================
	//
	//======================================================================

	// Vertices generator

	class EllipsoidVerts 
	{
		private int numHSegments;
		private int numVSegments;
		private int vertCount;
		private Vector3[] verts;
	
		/// <summary>
		/// Builds a unit sphere's vertices once so every wireframe sphere can reuse them, scaled
		/// and moved.
		/// </summary>
		public EllipsoidVerts(int zNumSegments) 
		{
			// The counts are clamped to at least 3 segments around and 2 from pole to pole, so the
			// sphere never collapses to a line.
			numHSegments = Mathf.Max(zNumSegments, 3);// how many lines along horizontal sphere
			numVSegments = Mathf.Max((zNumSegments+1)/2, 2);// how many lines along vertical sphere

			// With the constructor's 30: there are 30 segments around and (30+1)/2 = 15 bands,
			// giving 14 rings of 30 plus two poles, which is 422 vertices.
			vertCount = (numVSegments-1)*numHSegments+2;

			// sphere: (vertical (latitude), horizontal (longitude)) pairs
			verts = new Vector3[vertCount];

			int i = 0;
			// Index 0 is the south pole, then each ring of numHSegments vertices from low latitude
			// to high, and the last index is the north pole. DrawWireframe3D walks this exact
			// layout.
			verts[i++] = new Vector3(0, -1, 0); // south pole
	
			// Calculate vertical segments plus
			for(int j=1; j<numVSegments; j++) 
			{
				// phi stays strictly between -90 and +90 degrees, because the poles are stored
				// separately. With 15 bands, j=1 gives -78 degrees.
				float phi = ((float)j/(float)numVSegments)*Mathf.PI - Mathf.PI/2;
				float cosPhi = Mathf.Cos(phi);
				float sinPhi = Mathf.Sin(phi);

				// rings around the vertical sphere
				for (int k=0; k<numHSegments; k++) 
				{
					float theta = ((float) k / (float) numHSegments) * 2 * Mathf.PI;
					float cosTheta = Mathf.Cos(theta);
					float sinTheta = Mathf.Sin(theta);

					// Points lie on the unit sphere, and theta 0 points along +Z.
					verts[i] = new Vector3(sinTheta*cosPhi, sinPhi, cosTheta*cosPhi);
					i++;
				}
			}

			verts[i] = new Vector3(0, 1, 0); // north pole
		}

		public int NumHSegments { get { return numHSegments; } }
		public int NumVSegments { get { return numVSegments; } }
		public int NumVerts { get { return vertCount; } }
		public Vector3[] Verts { get { return verts; } }
	}

	public static bool True = true;
	public static bool False = false;

	/// <summary>
	/// Created once in the constructor and shared by every wireframe sphere drawn.
	/// </summary>
	EllipsoidVerts ellipsoidVerts;

	public enum eDepthTest
	{ 
		On, 
		Off,
	};
	
	public enum eRastMode
	{ 
		Filled, 
		Wireframe,
	};

	public enum e2DSpace
	{ 
		Pixels, 
		Hom,
	};
	
	protected List<Line3D>[] lines_Wireframe3D = new List<Line3D>[] { new List<Line3D>(), new List<Line3D>() };
	protected List<Cube3D>[] cubes_Filled3D = new List<Cube3D>[] { new List<Cube3D>(), new List<Cube3D>() };
	protected List<Cube3D>[] cubes_Wireframe3D = new List<Cube3D>[] { new List<Cube3D>(), new List<Cube3D>() };
	protected List<Circle3D>[] circles_Filled3D = new List<Circle3D>[] { new List<Circle3D>(), new List<Circle3D>() };
	protected List<Circle3D>[] circles_Wireframe3D = new List<Circle3D>[] { new List<Circle3D>(), new List<Circle3D>() };
	protected List<Sphere3D>[] spheres_Filled3D = new List<Sphere3D>[] { new List<Sphere3D>(), new List<Sphere3D>() };
	protected List<Sphere3D>[] spheres_Wireframe3D = new List<Sphere3D>[] { new List<Sphere3D>(), new List<Sphere3D>() };

	protected List<Line2D>[] lines_Wireframe2D = new List<Line2D>[] { new List<Line2D>(), new List<Line2D>() };
	protected List<Rect2D>[] rects_Wireframe2D = new List<Rect2D>[] { new List<Rect2D>(), new List<Rect2D>() };
	protected List<Rect2D>[] rects_Filled2D = new List<Rect2D>[] { new List<Rect2D>(), new List<Rect2D>() };
	protected List<Text2D>[] texts_2D = new List<Text2D>[] { new List<Text2D>(), new List<Text2D>() };

	/// <summary>
	/// Added only to line endpoints in AddLine3D and cube positions in AddCube3D. It is not applied
	/// to circles, spheres, axes or splines (beyond the lines they add), or to 2D items.
	/// </summary>
	public Vector3 offset;

	public struct Line3D
	{
		public Vector3 p1;
		public Vector3 p2;
		public Color color;
	};
		
	public struct Cube3D
	{
		public Vector3 p;
		public Vector3 size;
		public Quaternion rot;
		public bool center;
		public Color color;
	};
	
	public struct Circle3D
	{
		public Vector3 p;
		public float radius;
		public Color color;
	};

	public struct Sphere3D
	{
		public Vector3 p;
		public float radius;
		public Color color;
	};

	public struct Line2D
	{
		public Vector2 p1;
		public Vector2 p2;
		public Color color;
	};

	public struct Rect2D
	{
		public Vector2 p;
		public Vector2 size;
		public bool center;
		public Color color;
	};

	public struct Text2D
	{
		public string text;
		public Vector2 p;
		public Color color;
	};

	/// <summary>
	/// Boxes handed out by AddTextBox2D stay in the in-use list and are refreshed in each Draw. The
	/// available list is a pool that AddTextBox2D takes from before building a new box.
	/// </summary>
	protected List<TextBox> textBoxes_InUse = new List<TextBox>();
	protected List<TextBox> textBoxes_Available = new List<TextBox>();

	public class TextBox
	{
		private string m_Title = null;
		private int m_X = 0;
		private int m_Y = 0;
		private int m_Width = 0;
		private int m_Height = 0;
		private int m_MaxCharactors = 0;
		private bool m_Refreshed = false;

		public bool enabled = true;
		List<string> lines = new List<string>();

		/// <summary>
		/// A width or height of -1 means the box is sized to its content when Refresh runs.
		/// </summary>
		public TextBox(string zTitle, int zX, int zY, int zWidth=-1, int zHeight=-1)
		{
			m_Title = zTitle;
			m_X = zX;
			m_Y = zY;
			m_Width = zWidth;
			m_Height = zHeight;
		}

		public void SetPosX(int zX) { m_X = zX; }


		public void Clear() 
		{
			lines.Clear(); 
			
			// The widest-line count restarts at the title length so the auto width always fits the
			// title. m_Title must be non-null here and in Refresh. Resetting m_Refreshed lets the
			// next Draw emit the box again.
			m_MaxCharactors = m_Title.Length;
			m_Refreshed = false;
		}

		/// <summary>
		/// The empty overload adds a blank row without touching the width count.
		/// </summary>
		public void AddLine() { lines.Add(""); }
		public void AddLine(string zStr) 
		{
			lines.Add(zStr);
			if(zStr.Length > m_MaxCharactors)
				m_MaxCharactors = zStr.Length;
		}

		/// <summary>
		/// Emits shapes at most once per Clear. After the first Refresh the box adds nothing more
		/// until Clear is called, so it disappears once rcDebug.Clear empties the lists.
		/// </summary>
		public void Refresh(rcDebug zDbg)
		{
			if(enabled && !m_Refreshed)
			{
				m_Refreshed = true;

				int x = m_X;
				int y = m_Y;
				int w = m_Width;
				int h = m_Height;

				if(w == -1)
				{
					// Auto width allows 9 pixels per character, so a widest line of 20 characters
					// gives 180 pixels.
					w = m_MaxCharactors*9;
				}
				if(h == -1)
				{
					int lineCount = lines.Count;
					// A title takes two row slots, its own row plus a gap, matching the two
					// 14-pixel steps below. Three lines with a title give 5*14 = 70 pixels.
					if(m_Title.Length != 0)
						lineCount += 2;
					h = lineCount*14;
				}
				// The background fill goes to the filled 2D list and the green border to the 2D
				// line list. Draw renders filled 2D before lines and text, so the border and text
				// land on top.
				zDbg.AddRect2D(new Vector2(x, y), new Vector2(w, h), false, Color.grey, e2DSpace.Pixels);		

				zDbg.AddLine2D(new Vector2(x, y), new Vector2(x+w, y), Color.green, e2DSpace.Pixels);		
				zDbg.AddLine2D(new Vector2(x, y+h), new Vector2(x+w, y+h), Color.green, e2DSpace.Pixels);		
				zDbg.AddLine2D(new Vector2(x, y), new Vector2(x, y+h), Color.green, e2DSpace.Pixels);		
				zDbg.AddLine2D(new Vector2(x+w, y), new Vector2(x+w, y+h), Color.green, e2DSpace.Pixels);		
				
				// Text starts at the box corner, and y advances 14 per row.
				Vector2 textP = new Vector2(x, y);
				if(m_Title.Length != 0)
				{
					zDbg.AddText2D(m_Title, textP, Color.white, e2DSpace.Pixels);
					textP.y += 14;

					textP.y += 14;
					
				}

				foreach(string line in lines)
				{
					zDbg.AddText2D(line, textP, Color.white, e2DSpace.Pixels);
					textP.y += 14;
				}
			}
		}
	}
	
	//======================================================================
	//
	//======================================================================
	public rcDebug() 
	{
		// This segment count sets the detail of every wireframe sphere.
		ellipsoidVerts = new EllipsoidVerts(30);
	}
	//======================================================================
	//
	//======================================================================
	public void Clear()
	{
		// Empties both groups of every shape and text list. Text box lists and their contents are
		// left unchanged.
		for(int loop = 0; loop < 2; ++loop)
		{
			lines_Wireframe3D[loop].Clear();			
			cubes_Filled3D[loop].Clear();
			cubes_Wireframe3D[loop].Clear();
			circles_Filled3D[loop].Clear();
			circles_Wireframe3D[loop].Clear();
			spheres_Filled3D[loop].Clear();
			spheres_Wireframe3D[loop].Clear();

			lines_Wireframe2D[loop].Clear();
			rects_Wireframe2D[loop].Clear();
			rects_Filled2D[loop].Clear();
			texts_2D[loop].Clear();
		}
	}
	//======================================================================
	//
	//======================================================================
	public void AddLine3D(Vector3 zP1, Vector3 zP2, Color zColor, eDepthTest zMode=eDepthTest.On)
	{
		// Depth test on maps to group 0 and off to group 1, the same mapping every 3D Add method
		// uses.
		int renderGroup = zMode==eDepthTest.On? 0 : 1;

		Line3D line;
		line.p1 = zP1+offset;
		line.p2 = zP2+offset;
		line.color = zColor;
		
		lines_Wireframe3D[renderGroup].Add(line);
	}
	//======================================================================
	//
	//======================================================================
	public void AddSpline3D(rcSplineBaked zSpline, Color zColor, float zStepM = 2.0f, float zStartM = 0.0f, float zDistM = -1.0f)
	{
		// Closed splines wrap positions past the end, and others clamp them.
		rcSplineBaked.AddressMode addressMode = zSpline.autoClose ? rcSplineBaked.AddressMode.Closed : rcSplineBaked.AddressMode.Clamped;
		
		// -1 means the full spline length.
		if(zDistM == -1.0f)
		{
			zDistM = zSpline.length;
		}

		// The count truncates, so a leftover shorter than one step is not drawn. A length of 25
		// with step 2 gives 12 lines covering 24.
		int numLines = (int)(zDistM/zStepM);

		float p_step = zStepM;
		float p_pos = zStartM;
		
		// Distances are turned into the spline's normalized time by dividing by its total length.
		Vector3 from = zSpline.GetDataPointAtTime(p_pos/zSpline.length, addressMode).Pos;

		for(int loop = 0; loop < numLines; ++loop)
		{
			// Odd segments use the given colour and even ones use black, so the first segment is
			// black. All segments are drawn with depth testing off.
			Color colour = (((loop&1)==1))? zColor : Color.black;

			p_pos += p_step;

			Vector3 to = zSpline.GetDataPointAtTime(p_pos/zSpline.length, addressMode).Pos;

			AddLine3D(from, to, colour, eDepthTest.Off);

			from = to;
		}
	}
	//======================================================================
	//
	//======================================================================
	public void AddCube3D(Vector3 zP, Vector3 zSize, bool zCenter, Color zColor, eRastMode zRastMode=eRastMode.Wireframe, eDepthTest zMode=eDepthTest.On)
	{		
		int renderGroup = zMode==eDepthTest.On? 0 : 1;
		
		Cube3D cube;
		cube.p = zP+offset;
		// The cube is always axis-aligned. Only AddAxis stores a rotation.
		cube.rot = Quaternion.identity;
		cube.size = zSize;
		cube.center = zCenter;
		cube.color = zColor;
		
		switch(zRastMode)
		{
		case eRastMode.Filled: 
		{
			cubes_Filled3D[renderGroup].Add(cube); 
			break;
		}
		case eRastMode.Wireframe: 
		{
			cubes_Wireframe3D[renderGroup].Add(cube); 
			break;
		}
		}
	}
	//======================================================================
	//
	//======================================================================
	public void AddAxis(Vector3 zP, float zSize, Quaternion zRot, eDepthTest zMode=eDepthTest.On)
	{						
		int renderGroup = zMode==eDepthTest.On? 0 : 1;

		// Each bar is a tenth as thick as it is long, so size 2 gives 2 x 0.2 x 0.2 bars.
		float thin = zSize*0.1f;
		
		// One struct value is reused for all three bars. List.Add stores a copy, so changing size
		// and colour afterwards leaves earlier entries intact.
		Cube3D box;
		
		box.p = zP;
		box.rot = zRot;
		box.center = false;

		box.size = new Vector3(zSize, thin, thin);
		// Red along local X, green along Y and blue along Z, all sharing the start point and
		// rotation.
		box.color = Color.red;
		
		cubes_Filled3D[renderGroup].Add(box);

		box.size = new Vector3(thin, zSize, thin);
		box.color = Color.green;
		cubes_Filled3D[renderGroup].Add(box);

		box.size = new Vector3(thin, thin, zSize);
		box.color = Color.blue;
		cubes_Filled3D[renderGroup].Add(box);		
	}
	//======================================================================
	//
	//======================================================================
	public void AddCircle3D(Vector3 zCenter, float zRadius, Color zColor, eRastMode zRastMode=eRastMode.Wireframe, eDepthTest zMode=eDepthTest.On)
	{
		int renderGroup = zMode==eDepthTest.On? 0 : 1;

		Circle3D circle;
		circle.p = zCenter;
		circle.radius = zRadius;
		circle.color = zColor;
		
		switch(zRastMode)
		{
		case eRastMode.Filled: 
		{
			circles_Filled3D[renderGroup].Add(circle); 
			break;
		}
		case eRastMode.Wireframe: 
		{
			circles_Wireframe3D[renderGroup].Add(circle); 
			break;
		}
		}
	}
	//======================================================================
	//
	//======================================================================
	public void AddSphere3D(Vector3 zCenter, float zRadius, Color zColor, eRastMode zRastMode=eRastMode.Wireframe, eDepthTest zMode=eDepthTest.On)
	{
		int renderGroup = zMode==eDepthTest.On? 0 : 1;
		
		Sphere3D sphere;
		sphere.p = zCenter;
		sphere.radius = zRadius;
		sphere.color = zColor;
		
		switch(zRastMode)
		{
		case eRastMode.Filled: 
		{
			spheres_Filled3D[renderGroup].Add(sphere); 
			break;
		}
		case eRastMode.Wireframe: 
		{
			spheres_Wireframe3D[renderGroup].Add(sphere); 
			break;
		}
		}
	}
	//======================================================================
	//
	//======================================================================
	public void AddLine2D(Vector2 zP1, Vector2 zP2, Color zColor, e2DSpace z2DSpace=e2DSpace.Pixels)
	{
		// Pixel space maps to group 0 and homogeneous to group 1, for every 2D Add method.
		int renderGroup = z2DSpace==e2DSpace.Pixels? 0 : 1;
		
		Line2D line;
		line.p1 = zP1;
		line.p2 = zP2;
		line.color = zColor;
		
		lines_Wireframe2D[renderGroup].Add(line);

	}
	//======================================================================
	//
	//======================================================================
	public void AddRect2D(Vector2 zP, Vector2 zSize, bool zCenter, Color zColor, e2DSpace z2DSpace=e2DSpace.Pixels)
	{
		int renderGroup = z2DSpace==e2DSpace.Pixels? 0 : 1;
		
		Rect2D rect;
		rect.p = zP;
		rect.size = zSize;
		rect.center = zCenter;
		rect.color = zColor;
		
		// Rects are always stored in the filled list, so text box backgrounds are drawn solid.
		rects_Filled2D[renderGroup].Add(rect);
	}
	//======================================================================
	//
	//======================================================================
	public void AddText2D(string zText, Vector2 zP, Color zColor, e2DSpace z2DSpace=e2DSpace.Pixels)
	{		
		int renderGroup = z2DSpace==e2DSpace.Pixels? 0 : 1;

		Text2D text;
		text.text = zText;
		text.p = zP;
		text.color = zColor;
		texts_2D[renderGroup].Add(text);
	}
	//======================================================================
	//
	//======================================================================
	public TextBox AddTextBox2D(string zTitle="", int zPixelsX=2, int zPixelsY=2, int zWidth=-1, int zHeight=-1)
	{
		// Takes the most recently pooled box first. A reused box keeps its earlier title, position
		// and size, because the arguments are only used when a new box is built.
		TextBox textBox = null;

		if(textBoxes_Available.Count != 0)
		{
			int availCount = textBoxes_Available.Count;
			textBox = textBoxes_Available[availCount-1];
			textBoxes_Available.RemoveAt(availCount-1);

		}
		else
		{
			textBox = new TextBox(zTitle, zPixelsX, zPixelsY, zWidth, zHeight);
		}
		
		textBoxes_InUse.Add(textBox);
		
		return textBox;
	}
	//======================================================================
	//
	//======================================================================
	public void Draw()
	{	
		// Text boxes must run first so their shapes are in the lists before those lists are
		// rendered below.
		foreach(TextBox textBox in textBoxes_InUse)
		{
			textBox.Refresh(this);
		}


		/////////////////////////////////////////////////////////////
		// 3d wireline with z test ON
		{
			// Passes run in a fixed order: 3D wire depth-tested, 3D wire on top, 3D filled in both
			// groups, 2D filled, 2D wire, then text. Later passes overdraw earlier ones wherever
			// depth testing is off.
			rcGL.Begin(false, false);
			rcGL.SetMaterialSolidColorZOn();
			
			DrawWireframe3D(lines_Wireframe3D[0], cubes_Wireframe3D[0], circles_Wireframe3D[0], spheres_Wireframe3D[0]);
			
			rcGL.End();
		}
		/////////////////////////////////////////////////////////////
		// 3d wireline with z test OFF
		{
			rcGL.Begin(false, false);
			rcGL.SetMaterialSolidColorZTestOff();
			
			DrawWireframe3D(lines_Wireframe3D[1], cubes_Wireframe3D[1], circles_Wireframe3D[1], spheres_Wireframe3D[1]);
			
			rcGL.End();
		}
		/////////////////////////////////////////////////////////////
		// 3d solid with z test ON
		{
			rcGL.Begin(false, false);
			rcGL.SetMaterialSolidColorZOn();
			
			DrawFilled3D(cubes_Filled3D[0], circles_Filled3D[0], spheres_Filled3D[0]);
			
			rcGL.End();
		}
		/////////////////////////////////////////////////////////////
		// 3d solid with z test OFF
		{
			rcGL.Begin(false, false);
			rcGL.SetMaterialSolidColorZTestOff();
			
			DrawFilled3D(cubes_Filled3D[1], circles_Filled3D[1], spheres_Filled3D[1]);
			
			rcGL.End();
		}
		/////////////////////////////////////////////////////////////
		// 2d solid - positions in pixels
		{
			// This material is set once and carries through the homogeneous filled pass and both
			// 2D wire passes, which set none of their own.
			rcGL.SetMaterialSolidColorZTestOff();
			
			rcGL.Begin(true, true);
			DrawFilled2D(rects_Filled2D[0]);
			rcGL.End();
		}
		/////////////////////////////////////////////////////////////
		// 2d solid - homogeneous positions
		{			
			rcGL.Begin(true, false);
			DrawFilled2D(rects_Filled2D[1]);
			rcGL.End();
		}
		/////////////////////////////////////////////////////////////
		// 2d wireline - positions in pixels, for 2d wirelineframe debugging and boxes
		{
			rcGL.Begin(true, true);
			DrawWireframe2D(lines_Wireframe2D[0], rects_Wireframe2D[0]);
			rcGL.End();
		}
		/////////////////////////////////////////////////////////////
		// 2d wireline - homogeneous positions, for 2d wirelineframe debugging and boxes
		{			
			rcGL.Begin(true, false);
			DrawWireframe2D(lines_Wireframe2D[1], rects_Wireframe2D[1]);
			rcGL.End();
		}
		/////////////////////////////////////////////////////////////
		// text
		{			
			// Text is drawn last, over every 2D shape, after switching to the text material.
			rcGL.SetMaterialText();
			rcGL.Begin(true, true);
			DrawText2D(texts_2D[0]);
			rcGL.End();
		}
	}	
	//======================================================================
	//
	//======================================================================
	void DrawWireframe3D(List<Line3D> zLines, List<Cube3D> zCubes, List<Circle3D> zCircles, List<Sphere3D> zSpheres)
	{
		foreach(Line3D line in zLines)
		{
			rcGL.Color(line.color);
			rcGL.Line(line.p1, line.p2);
		}

		foreach(Cube3D cube in zCubes)
		{
			rcGL.Color(cube.color);
			rcGL.CubeWire(cube.p, cube.size, cube.rot, cube.center);
		}

		foreach(Circle3D circle in zCircles)
		{
			Vector3 center = circle.p;
			float radius = circle.radius;
			// Circles lie in the XZ plane around their center and are drawn as 32 chords starting
			// at +Z. The first chord ends 11.25 degrees round.
			const int numSegments = 32;

			float stepAng = Mathf.PI*2.0f/(float)numSegments;

			rcGL.Color(circle.color);
			Vector3 from = center+new Vector3(0.0f        , 0.0f, radius);
			float ang = stepAng;
			for(int i=0; i<numSegments; ++i)
			{
				Vector3 to = center+new Vector3(Mathf.Sin(ang)*radius, 0.0f, Mathf.Cos(ang)*radius);
				rcGL.Line(from, to);

				from = to;
				ang += stepAng;
			}
		}

		// The shared unit vertices are scaled by each sphere's radius and shifted to its center.
		int numHSegments = ellipsoidVerts.NumHSegments;
		int numVSegments = ellipsoidVerts.NumVSegments;
		int numVerts = ellipsoidVerts.NumVerts;
		Vector3[] verts = ellipsoidVerts.Verts;

		foreach(Sphere3D sphere in zSpheres)
		{
			int i = 0;
			
			Vector3 center = sphere.p;
			float radius = sphere.radius;
			
			rcGL.Color(sphere.color);

			// vertical arcs
			for (int k = 0; k < numHSegments; k++)
			{
				// Each meridian starts at the south pole and climbs one ring at a time by adding
				// numHSegments. Past the last ring, the index is clamped to the north pole. With
				// 30 segments, k=0 visits 0, 1, 31, and so on up to 391, then reaches the pole at
				// 421.
				int a = 0;
				int b = k+1;
				
				for (int l = 0; l < numVSegments; l++) 
				{
					rcGL.Line(verts[a]*radius + center, verts[b]*radius + center);
					
					i += 2;
					
					a = b;
					b += numHSegments;
					if(b >= numVerts) 
					{
						b = numVerts - 1;
					}
				}
			}
			
			// horizontal arcs
			for (int l = 0; l < numVSegments-1; l++) 
			{
				// a is a ring's first vertex and b its last. The first chord closes the ring, and
				// b then walks backwards until it reaches a's neighbour, giving numHSegments
				// chords per ring.
				int a = 1 + l * numHSegments;
				int b = a + numHSegments - 1;
				
				for (int k = 0; k < numHSegments; k++) 
				{
					rcGL.Line(verts[a]*radius + center, verts[b]*radius + center);
					
					i += 2;
					
					a = b;
					b--;
				}
			}
		}
	}
	//======================================================================
	//
	//======================================================================
	void DrawFilled3D(List<Cube3D> zCubes, List<Circle3D> zCircles, List<Sphere3D> zSpheres)
	{
		foreach(Cube3D cube in zCubes)
		{
			rcGL.Color(cube.color);
			rcGL.CubeRot(cube.p, cube.size, cube.rot, cube.center);
		}
	}
	//======================================================================
	//
	//======================================================================
	void DrawWireframe2D(List<Line2D> zLines, List<Rect2D> zRects)
	{
		foreach(Line2D line in zLines)
		{
			rcGL.Color(line.color);
			rcGL.Line(line.p1, line.p2);
		}

		foreach(Rect2D rect in zRects)
		{
			rcGL.Color(rect.color);
			rcGL.Rect(rect.p, rect.size, rect.center);
		}
	}
	//======================================================================
	//
	//======================================================================
	void DrawFilled2D(List<Rect2D> zRects)
	{
		// Text box backgrounds are drawn through this method.
		foreach(Rect2D rect in zRects)
		{
			rcGL.Color(rect.color);
			rcGL.Rect(rect.p, rect.size, rect.center);
		}
	}
	//======================================================================
	//
	//======================================================================
	void DrawText2D(List<Text2D> zTexts)
	{
		foreach(Text2D text in zTexts)
		{
			rcGL.Color(text.color);
			rcGL.Text(text.p, text.text);
		}
	}
}
