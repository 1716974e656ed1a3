/*
 * Defines protobuf-net data contracts for paint and decal settings. All holds a config name, a
 * pattern index and limit, six named PaintArea panels, decal exclusion names and a number pattern.
 * PaintArea groups colours and material floats, and DecalArea_NEW lists DecalInfo_NEW placements
 * built from the Vec3, Quat and Col value structs. rcWinUniSerialisationInfo keeps eight typed
 * string-keyed tables, each held as an rcDictionaryHelper<T>. Every member is marked IsRequired,
 * so default values are written rather than skipped, and constructors fill nested objects and
 * lists so fresh instances carry no nulls there.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace ProtoBufDataModel
{
	/// <summary>
	/// Vector value type copied on assignment; to change a stored offset, assign a whole new Vec3
	/// rather than editing X on the one read back.
	/// </summary>
	[ProtoContract]
	public struct Vec3
	{
		[ProtoMember(1, IsRequired = true)]
		public float X { get; set; }
		
		[ProtoMember(2, IsRequired = true)]
		public float Y { get; set; }
		
		[ProtoMember(3, IsRequired = true)]
		public float Z { get; set; }
	}
	
	/// <summary>
	/// Four-float rotation; its default, as DecalInfo_NEW uses it, has all four components at zero.
	/// </summary>
	[ProtoContract]
	public struct Quat
	{
		[ProtoMember(1, IsRequired = true)]
		public float X { get; set; }
		
		[ProtoMember(2, IsRequired = true)]
		public float Y { get; set; }
		
		[ProtoMember(3, IsRequired = true)]
		public float Z { get; set; }
		
		[ProtoMember(4, IsRequired = true)]
		public float W { get; set; }
	}

	/// <summary>
	/// Not marked ProtoContract; it is stored through All.NumberPattern by its underlying integer,
	/// so reordering members changes what saved data means, e.g. RGB is 0 and BRG is 3.
	/// </summary>
	public enum NumberPatternType
	{
		RGB,
		RBG,
		FBG,
		BRG
	}

	/// <summary>
	/// Colour with three floats and no alpha; its default leaves all three at zero.
	/// </summary>
	[ProtoContract]
	public struct Col
	{
		[ProtoMember(1, IsRequired = true)]
		public float R { get; set; }
		
		[ProtoMember(2, IsRequired = true)]
		public float G { get; set; }
		
		[ProtoMember(3, IsRequired = true)]
		public float B { get; set; }
	}
	
	/// <summary>
	/// Material settings for one panel in four groups: a base colour with its floats, then one
	/// group for each of the R, G and B pattern colours, the group after m_PatternColorR having no
	/// suffix.
	/// </summary>
	[ProtoContract]
	public class PaintArea
	{
		[ProtoMember(1, IsRequired = true)]
		public bool m_InheritColorsFromBody { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public float m_AOAmount { get; set; }

		[ProtoMember(3, IsRequired = true)]
		public float m_Reflection { get; set; }

		[ProtoMember(4, IsRequired = true)]
		public Col m_PatternColorBase { get; set; }

		[ProtoMember(5, IsRequired = true)]
		public float m_RoughnessBase { get; set; }

		[ProtoMember(6, IsRequired = true)]
		public float m_EnvmapGlossBase { get; set; }

		[ProtoMember(7, IsRequired = true)]
		public float m_EnvmapShininessBase { get; set; }

		[ProtoMember(8, IsRequired = true)]
		public Col m_PatternColorR { get; set; }

		[ProtoMember(9, IsRequired = true)]
		public float m_Roughness { get; set; }

		[ProtoMember(10, IsRequired = true)]
		public float m_EnvmapGloss { get; set; }

		[ProtoMember(11, IsRequired = true)]
		public float m_EnvmapShininess { get; set; }

		[ProtoMember(12, IsRequired = true)]
		public Col m_PatternColorG { get; set; }

		[ProtoMember(13, IsRequired = true)]
		public float m_RoughnessG { get; set; }

		[ProtoMember(14, IsRequired = true)]
		public float m_EnvmapGlossG { get; set; }

		[ProtoMember(15, IsRequired = true)]
		public float m_EnvmapShininessG { get; set; }

		[ProtoMember(16, IsRequired = true)]
		public Col m_PatternColorB { get; set; }

		[ProtoMember(17, IsRequired = true)]
		public float m_RoughnessB { get; set; }

		[ProtoMember(18, IsRequired = true)]
		public float m_EnvmapGlossB { get; set; }

		[ProtoMember(19, IsRequired = true)]
		public float m_EnvmapShininessB { get; set; }
		
		/// <summary>
		/// Each of the four groups starts at roughness 0.5, gloss 1.5 and shininess 2.5, with
		/// colour inheritance on, AO 1 and reflection 0.5; the four Col members stay at zero.
		/// </summary>
		public PaintArea()
		{
			m_InheritColorsFromBody = true;
			m_AOAmount = 1f;
			m_Reflection = 0.5f;
			m_RoughnessBase = 0.5f;
			m_EnvmapGlossBase = 1.5f;
			m_EnvmapShininessBase = 2.5f;
			m_Roughness = 0.5f;
			m_EnvmapGloss = 1.5f;
			m_EnvmapShininess = 2.5f;
			m_RoughnessG = 0.5f;
			m_EnvmapGlossG = 1.5f;
			m_EnvmapShininessG = 2.5f;
			m_RoughnessB = 0.5f;
			m_EnvmapGlossB = 1.5f;
			m_EnvmapShininessB = 2.5f;
		}
	}
	
	[ProtoContract]
	public class All
	{
		/// <summary>
		/// Tag numbers are the wire identity: renaming a member is harmless, but changing or
		/// reusing a number breaks reading data written before.
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public string m_ConfigName { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public int m_PaintPatternIndex { get; set; }

		[ProtoMember(3, IsRequired = true)]
		public int m_MaxPaintPatterns { get; set; }

		[ProtoMember(4, IsRequired = true)]
		public PaintArea m_PaintAreaBody { get; set; }

		[ProtoMember(5, IsRequired = true)]
		public PaintArea m_PaintAreaBonnet { get; set; }

		[ProtoMember(6, IsRequired = true)]
		public PaintArea m_PaintAreaLeftDoor { get; set; }

		[ProtoMember(7, IsRequired = true)]
		public PaintArea m_PaintAreaRightDoor { get; set; }

		[ProtoMember(8, IsRequired = true)]
		public PaintArea m_PaintAreaRoof { get; set; }

		[ProtoMember(9, IsRequired = true)]
		public PaintArea m_PaintAreaRearSpoiler { get; set; }

		[ProtoMember(10, IsRequired = true)]
		public List<string> m_DecalExclusions { get; set; }

		[ProtoMember(11, IsRequired = true)]
		public NumberPatternType NumberPattern { get; set; }
		
		/// <summary>
		/// m_PaintPatternIndex starts at 0 against a limit of 3, m_ConfigName stays null, and each
		/// of the six panels gets its own PaintArea, so editing one never changes another.
		/// </summary>
		public All()
		{
			m_MaxPaintPatterns = 3;
			m_PaintAreaBody = new PaintArea();
			m_PaintAreaBonnet = new PaintArea();
			m_PaintAreaLeftDoor = new PaintArea();
			m_PaintAreaRightDoor = new PaintArea();
			m_PaintAreaRoof = new PaintArea();
			m_PaintAreaRearSpoiler = new PaintArea();
			m_DecalExclusions = new List<string>();
			NumberPattern = NumberPatternType.RGB;
		}
	}

	/// <summary>
	/// One decal placement: position offset, rotation, uniform scale, texture name and kind.
	/// </summary>
	[ProtoContract]
	public class DecalInfo_NEW
	{
		[ProtoMember(1, IsRequired = true)]
		public bool InUse { get; set; }

		[ProtoMember(2, IsRequired = true)]
		public Vec3 Offset { get; set; }

		[ProtoMember(3, IsRequired = true)]
		public Quat Rotation { get; set; }

		[ProtoMember(4, IsRequired = true)]
		public float Scale { get; set; }

		[ProtoMember(5, IsRequired = true)]
		public string DecalTexName { get; set; }

		[ProtoMember(6, IsRequired = true)]
		public DecalType DecalType { get; set; }
		
		/// <summary>
		/// Scale starts at 1 so a new decal keeps its size; InUse starts false, DecalType at
		/// Sponsor (0) and DecalTexName null.
		/// </summary>
		public DecalInfo_NEW()
		{
			Offset = default(Vec3);
			Rotation = default(Quat);
			Scale = 1f;
		}
	}

	[ProtoContract]
	public class DecalArea_NEW
	{
		[ProtoMember(1, IsRequired = true)]
		public List<DecalInfo_NEW> Decals { get; set; }
		
		public DecalArea_NEW()
		{
			Decals = new List<DecalInfo_NEW>();
		}
	}
	
	/// <summary>
	/// Holds a string-keyed table as two parallel lists: entry i of m_keyList belongs with entry i
	/// of m_valueList; the class itself checks neither equal lengths nor duplicate keys.
	/// </summary>
	[ProtoContract]
	public class rcDictionaryHelper<T>
		{
			/// <summary>
			/// Parameterless constructor protobuf-net can call to create an instance to read into;
			/// the field initializers below give it empty lists.
			/// </summary>
			public rcDictionaryHelper()
			{
			}

			[ProtoMember(1, IsRequired = true)]
			public List<string> m_keyList = new List<string>();
		
			[ProtoMember(2, IsRequired = true)]
			public List<T> m_valueList = new List<T>();
		}
	
	/// <summary>
	/// Keeps one string-keyed table per value type, eight in all, so each value is stored in the
	/// list matching its type.
	/// </summary>
	[ProtoContract]
	public class rcWinUniSerialisationInfo
	{

		[ProtoMember(1, IsRequired = true)]
		public rcDictionaryHelper<uint> m_serialisedData_Uint { get; set; }
		
		[ProtoMember(2, IsRequired = true)]
		public rcDictionaryHelper<int> m_serialisedData_Int { get; set; }
		
		[ProtoMember(3, IsRequired = true)]
		public rcDictionaryHelper<long> m_serialisedData_Long { get; set; }
	
		[ProtoMember(4, IsRequired = true)]
		public rcDictionaryHelper<float> m_serialisedData_Float { get; set; }
		
		[ProtoMember(5, IsRequired = true)]
		public rcDictionaryHelper<double> m_serialisedData_Double { get; set; }
		
		[ProtoMember(6, IsRequired = true)]
		public rcDictionaryHelper<char> m_serialisedData_Char { get; set; }
		
		[ProtoMember(7, IsRequired = true)]
		public rcDictionaryHelper<string> m_serialisedData_String { get; set; }
		
		[ProtoMember(8, IsRequired = true)]
		public rcDictionaryHelper<bool> m_serialisedData_Bool { get; set; }
		
		
		/// <summary>
		/// Creates every table up front so a new instance serializes all eight as empty lists
		/// rather than leaving any null.
		/// </summary>
		public rcWinUniSerialisationInfo()
		{
			m_serialisedData_Uint = new rcDictionaryHelper<uint>();
			m_serialisedData_Int = new rcDictionaryHelper<int>();
			m_serialisedData_Long = new rcDictionaryHelper<long>();
			m_serialisedData_Float = new rcDictionaryHelper<float>();
			m_serialisedData_Double = new rcDictionaryHelper<double>();
			m_serialisedData_Char = new rcDictionaryHelper<char>();
			m_serialisedData_String = new rcDictionaryHelper<string>();
			m_serialisedData_Bool = new rcDictionaryHelper<bool>();
		}
	}
}
