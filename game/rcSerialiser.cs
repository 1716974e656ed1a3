/*
 * Rebuilds ProtoBufDataModel objects from protobuf-encoded bytes as a read-only protobuf-net
 * TypeModel. The library asks GetKeyImpl for a type's position in knownTypes, then passes that
 * key, the existing value (which may be null) and the reader to Deserialize. Deserialize routes
 * the call to one of the overloaded static Read methods. Each message reader loops over field
 * headers, reads scalars directly and reads nested messages by calling another Read between
 * StartSubItem and EndSubItem, so control walks down the object tree and back. Readers that check
 * for a null instance create and note one, while Col, Vec3, Quat and both enums go through _N
 * wrappers that supply a default value. Passing an existing instance merges into it: absent fields
 * keep their values and repeated fields are appended.
 */
using System;
using System.Collections.Generic;

using ProtoBufDataModel;
using ProtoBuf;

/// <summary>
/// The library drives every read through the two overrides: GetKeyImpl gives the integer key, and
/// Deserialize with that key reaches the typed Read. Besides the static knownTypes array, the class
/// keeps no state, so each Read depends only on the instance and reader it is given.
/// </summary>
public sealed class rcSerialiser : global::ProtoBuf.Meta.TypeModel
{
    /// <summary>
    /// The constructor sets nothing up. Every reader is static and knownTypes is initialised
    /// statically, so all instances of this model behave the same and can be created freely.
    /// </summary>
    public rcSerialiser()
    {
        
    }
    /// <summary>
    /// Holds 19 entries at indexes 0 to 18, and each index is the key used by the Deserialize
    /// switch. For example, Vec3 sits at index 3 and reaches _3, while
    /// rcDictionaryHelper&lt;int&gt; sits at index 9. Each closed generic type such as
    /// rcDictionaryHelper&lt;uint&gt; is a separate Type, so every type argument needs its own
    /// entry and its own Read overload.
    /// </summary>
    private static readonly Type[] knownTypes = new Type[] {
        typeof(global::ProtoBufDataModel.Col),
        typeof(global::ProtoBufDataModel.PaintArea),
        typeof(global::ProtoBufDataModel.All),
        typeof(global::ProtoBufDataModel.Vec3),
        typeof(global::ProtoBufDataModel.Quat),
        typeof(global::ProtoBufDataModel.DecalArea_NEW),
        typeof(global::ProtoBufDataModel.DecalInfo_NEW),
        typeof(global::ProtoBufDataModel.AllDecal_NEW),
        typeof(global::ProtoBufDataModel.rcDictionaryHelper<uint>),
        typeof(global::ProtoBufDataModel.rcDictionaryHelper<int>),
        typeof(global::ProtoBufDataModel.rcDictionaryHelper<long>),
        typeof(global::ProtoBufDataModel.rcDictionaryHelper<float>),
        typeof(global::ProtoBufDataModel.rcDictionaryHelper<double>),
        typeof(global::ProtoBufDataModel.rcDictionaryHelper<char>),
        typeof(global::ProtoBufDataModel.rcDictionaryHelper<string>),
        typeof(global::ProtoBufDataModel.rcDictionaryHelper<bool>),
        typeof(global::ProtoBufDataModel.rcWinUniSerialisationInfo),
        typeof(global::ProtoBufDataModel.NumberPatternType),
        typeof(global::ProtoBufDataModel.DecalType)};
    /// <summary>
    /// Unlike the other message readers, this one never creates an instance or calls NoteObject. It
    /// writes fields straight onto the value it is given, so the caller must pass a usable value,
    /// such as the default supplied by _0. Fields missing from the stream keep whatever that value
    /// already held.
    /// </summary>
    private static global::ProtoBufDataModel.Col Read(global::ProtoBufDataModel.Col instance, ProtoBuf.ProtoReader source)
    {
        // Field 1 is R, field 2 is G and field 3 is B, each a 32-bit float. A stream holding only
        // field 2 with 0.5 sets G to 0.5, and R and B keep whatever the passed value held.
        int field;
        // ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends the
        // loop.
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            // On the wire, field 1 with the fixed 32-bit wire type has the tag byte (1 << 3) | 5 =
            // 13, followed by four little-endian bytes that ReadSingle turns into the float.
            case 1: {
                var tmpR = source.ReadSingle();
                instance.R = tmpR;} break;
            case 2: {
                var tmpG = source.ReadSingle();
                instance.G = tmpG;} break;
            case 3: {
                var tmpB = source.ReadSingle();
                instance.B = tmpB;} break;
            // Unknown field numbers are skipped instead of rejected, so data carrying extra fields
            // still loads.
            default:
                source.SkipField();
                break;
        }
        // The updated value is returned rather than relied on through the parameter. Callers such
        // as the PaintArea reader assign the result back to their own field, and that step
        // completes the merge.
        return instance;
    }
    /// <summary>
    /// Reads up to 19 fields. Field 1 is a boolean. Fields 4, 8, 12 and 16 are nested Col messages.
    /// Every other field is a float: 2 and 3, then 5 to 7 after the first colour, 9 to 11 after the
    /// second, 13 to 15 after the third and 17 to 19 after the fourth. For a nested colour such as
    /// field 12 the tag is (12 &lt;&lt; 3) | 2 = 98, and the length-delimited wire type 2 carries
    /// the byte count that StartSubItem uses.
    /// </summary>
    private static global::ProtoBufDataModel.PaintArea Read(global::ProtoBufDataModel.PaintArea instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            // Field 1 is the only boolean in this message. Every case begins with the same null
            // check, so whichever field comes first creates the object, and later fields reuse it.
            case 1: {
                // The instance is created lazily, on the first field actually read, and registered
                // with NoteObject before any field is set. This lets the reader track the object
                // while its fields are still being filled.
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_InheritColorsFromBody = source.ReadBoolean();
                instance.m_InheritColorsFromBody = tmpm_InheritColorsFromBody;} break;
            case 2: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // Each float is assigned as read. Fields absent from the stream keep the value
                // from the PaintArea constructor when the object is new, or the earlier value when
                // an existing PaintArea was passed in.
                var tmpm_AOAmount = source.ReadSingle();
                instance.m_AOAmount = tmpm_AOAmount;} break;
            case 3: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_Reflection = source.ReadSingle();
                instance.m_Reflection = tmpm_Reflection;} break;
            case 4: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // The existing colour is passed in so that fields absent from the nested message
                // keep their current values. It is a merge, not a replacement.
                var tmp_oldvalue = instance.m_PatternColorBase;
                // StartSubItem limits the reader to the nested message's length. EndSubItem then
                // checks that the nested read stopped exactly at that boundary, so both calls must
                // always be paired around the nested Read.
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_PatternColorBase = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                instance.m_PatternColorBase = tmpm_PatternColorBase;} break;
            case 5: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_RoughnessBase = source.ReadSingle();
                instance.m_RoughnessBase = tmpm_RoughnessBase;} break;
            case 6: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_EnvmapGlossBase = source.ReadSingle();
                instance.m_EnvmapGlossBase = tmpm_EnvmapGlossBase;} break;
            case 7: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_EnvmapShininessBase = source.ReadSingle();
                instance.m_EnvmapShininessBase = tmpm_EnvmapShininessBase;} break;
            case 8: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // The R, G and B colours in fields 8, 12 and 16 follow the same merge pattern as
                // field 4. Because tmp_oldvalue has the static type Col, overload resolution binds
                // the call to the Col reader without any key lookup.
                var tmp_oldvalue = instance.m_PatternColorR;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_PatternColorR = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                instance.m_PatternColorR = tmpm_PatternColorR;} break;
            case 9: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_Roughness = source.ReadSingle();
                instance.m_Roughness = tmpm_Roughness;} break;
            case 10: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_EnvmapGloss = source.ReadSingle();
                instance.m_EnvmapGloss = tmpm_EnvmapGloss;} break;
            case 11: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_EnvmapShininess = source.ReadSingle();
                instance.m_EnvmapShininess = tmpm_EnvmapShininess;} break;
            case 12: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmp_oldvalue = instance.m_PatternColorG;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_PatternColorG = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                instance.m_PatternColorG = tmpm_PatternColorG;} break;
            case 13: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_RoughnessG = source.ReadSingle();
                instance.m_RoughnessG = tmpm_RoughnessG;} break;
            case 14: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_EnvmapGlossG = source.ReadSingle();
                instance.m_EnvmapGlossG = tmpm_EnvmapGlossG;} break;
            case 15: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_EnvmapShininessG = source.ReadSingle();
                instance.m_EnvmapShininessG = tmpm_EnvmapShininessG;} break;
            case 16: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmp_oldvalue = instance.m_PatternColorB;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_PatternColorB = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                instance.m_PatternColorB = tmpm_PatternColorB;} break;
            case 17: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_RoughnessB = source.ReadSingle();
                instance.m_RoughnessB = tmpm_RoughnessB;} break;
            case 18: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_EnvmapGlossB = source.ReadSingle();
                instance.m_EnvmapGlossB = tmpm_EnvmapGlossB;} break;
            case 19: {
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_EnvmapShininessB = source.ReadSingle();
                instance.m_EnvmapShininessB = tmpm_EnvmapShininessB;} break;
            // Creating the instance here, before SkipField, keeps the same order as the known
            // cases: the object is noted before any bytes of this message are consumed, even when
            // the message holds only unknown fields.
            default:
                if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                source.SkipField();
                break;
        }
        // The same creation is repeated after the loop, so a message with no fields at all still
        // returns a new, noted PaintArea instead of null.
        if (instance == null) {global::ProtoBufDataModel.PaintArea tmp = new global::ProtoBufDataModel.PaintArea(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
        return instance;
    }
    /// <summary>
    /// Field 1 is a string, fields 2 and 3 are 32-bit integers, fields 4 to 9 are six nested
    /// PaintArea messages, field 10 is a repeated string and field 11 is a NumberPatternType stored
    /// as an integer.
    /// </summary>
    private static global::ProtoBufDataModel.All Read(global::ProtoBufDataModel.All instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            case 1: {
                if (instance == null) {global::ProtoBufDataModel.All tmp = new global::ProtoBufDataModel.All(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // The string is length-prefixed on the wire and decoded by the reader. For
                // example, a length byte of 3 followed by three bytes gives a three-character
                // ASCII name.
                var tmpm_ConfigName = source.ReadString();
                // A null string leaves any earlier value in place instead of clearing it.
                if(tmpm_ConfigName != null)
                {
                    instance.m_ConfigName = tmpm_ConfigName;
                }} break;
            case 2: {
                if (instance == null) {global::ProtoBufDataModel.All tmp = new global::ProtoBufDataModel.All(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // Fields 2 and 3 are plain varints. A negative value such as -1 is sign-extended
                // to 64 bits by the encoding and takes ten bytes on the wire, whereas 5 takes one.
                var tmpm_PaintPatternIndex = source.ReadInt32();
                instance.m_PaintPatternIndex = tmpm_PaintPatternIndex;} break;
            case 3: {
                if (instance == null) {global::ProtoBufDataModel.All tmp = new global::ProtoBufDataModel.All(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_MaxPaintPatterns = source.ReadInt32();
                instance.m_MaxPaintPatterns = tmpm_MaxPaintPatterns;} break;
            case 4: {
                if (instance == null) {global::ProtoBufDataModel.All tmp = new global::ProtoBufDataModel.All(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // Fields 4 to 9 repeat these steps, each with its own PaintArea member. Since the
                // PaintArea reader creates an instance when given null, a missing panel is filled
                // from the stream instead of staying null.
                var tmp_oldvalue = instance.m_PaintAreaBody;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_PaintAreaBody = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                // Only a non-null result replaces the stored panel. Because the old value was
                // passed in, a non-null stored panel is updated in place.
                if(tmpm_PaintAreaBody != null)
                {
                    instance.m_PaintAreaBody = tmpm_PaintAreaBody;
                }} break;
            case 5: {
                if (instance == null) {global::ProtoBufDataModel.All tmp = new global::ProtoBufDataModel.All(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmp_oldvalue = instance.m_PaintAreaBonnet;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_PaintAreaBonnet = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                if(tmpm_PaintAreaBonnet != null)
                {
                    instance.m_PaintAreaBonnet = tmpm_PaintAreaBonnet;
                }} break;
            case 6: {
                if (instance == null) {global::ProtoBufDataModel.All tmp = new global::ProtoBufDataModel.All(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmp_oldvalue = instance.m_PaintAreaLeftDoor;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_PaintAreaLeftDoor = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                if(tmpm_PaintAreaLeftDoor != null)
                {
                    instance.m_PaintAreaLeftDoor = tmpm_PaintAreaLeftDoor;
                }} break;
            case 7: {
                if (instance == null) {global::ProtoBufDataModel.All tmp = new global::ProtoBufDataModel.All(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmp_oldvalue = instance.m_PaintAreaRightDoor;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_PaintAreaRightDoor = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                if(tmpm_PaintAreaRightDoor != null)
                {
                    instance.m_PaintAreaRightDoor = tmpm_PaintAreaRightDoor;
                }} break;
            case 8: {
                if (instance == null) {global::ProtoBufDataModel.All tmp = new global::ProtoBufDataModel.All(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmp_oldvalue = instance.m_PaintAreaRoof;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_PaintAreaRoof = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                if(tmpm_PaintAreaRoof != null)
                {
                    instance.m_PaintAreaRoof = tmpm_PaintAreaRoof;
                }} break;
            case 9: {
                if (instance == null) {global::ProtoBufDataModel.All tmp = new global::ProtoBufDataModel.All(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmp_oldvalue = instance.m_PaintAreaRearSpoiler;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_PaintAreaRearSpoiler = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                if(tmpm_PaintAreaRearSpoiler != null)
                {
                    instance.m_PaintAreaRearSpoiler = tmpm_PaintAreaRearSpoiler;
                }} break;
            case 10: {
                if (instance == null) {global::ProtoBufDataModel.All tmp = new global::ProtoBufDataModel.All(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // Strings are appended to any list the instance already holds. A second occurrence
                // of field 10 later in the stream comes back through this case and extends the
                // same list.
                var tmpm_DecalExclusions = instance.m_DecalExclusions;
                var tmpm_DecalExclusions_old = tmpm_DecalExclusions;
                // In the unpacked layout, each element carries its own header with the same field
                // number. TryReadFieldHeader consumes the next header only if it repeats this
                // number, so a run of consecutive elements is read in one pass.
                int info = source.FieldNumber;
                // A do-while is used because ReadFieldHeader at the top of the outer loop has
                // already consumed the first header of this field, so at least one element is
                // waiting to be read.
                do {
                    if(tmpm_DecalExclusions == null)
                    {
                        tmpm_DecalExclusions = new List<System.String>();
                    }
                    // Elements are appended in stream order. If m_DecalExclusions already holds
                    // ["x"] and the stream carries "y" then "z" under field 10, the list ends as
                    // ["x", "y", "z"].
                    tmpm_DecalExclusions.Add(source.ReadString());
                } while(source.TryReadFieldHeader(info));
                // The property is assigned only when a new list had to be created. An existing
                // list was already filled in place.
                if(tmpm_DecalExclusions != tmpm_DecalExclusions_old)
                {
                    instance.m_DecalExclusions = tmpm_DecalExclusions;
                }} break;
            case 11: {
                if (instance == null) {global::ProtoBufDataModel.All tmp = new global::ProtoBufDataModel.All(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // Values 0 to 3 map to the four NumberPatternType members. Any other number makes
                // ThrowEnumException raise an error, so an unknown pattern aborts the read rather
                // than being skipped like an unknown field.
                var tmpNumberPattern = source.ReadInt32();
                // The enum starts at its default. Each of the four known numbers replaces it
                // inside the switch, and any other number leaves through ThrowEnumException before
                // the assignment below.
                global::ProtoBufDataModel.NumberPatternType NumberPattern = default(global::ProtoBufDataModel.NumberPatternType);
            switch(tmpNumberPattern)
                        {
                            case 0: NumberPattern = ProtoBufDataModel.NumberPatternType.RGB;
                                break;
                            case 1: NumberPattern = ProtoBufDataModel.NumberPatternType.RBG;
                                break;
                            case 2: NumberPattern = ProtoBufDataModel.NumberPatternType.FBG;
                                break;
                            case 3: NumberPattern = ProtoBufDataModel.NumberPatternType.BRG;
                                break;
                            default: source.ThrowEnumException(typeof(ProtoBufDataModel.NumberPatternType), tmpNumberPattern);
                            break;
                        }
                // The enum is assigned only after the switch, so a value read from the stream
                // reaches the instance only when it matched one of the four cases.
                instance.NumberPattern = NumberPattern;} break;
            default:
                if (instance == null) {global::ProtoBufDataModel.All tmp = new global::ProtoBufDataModel.All(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                source.SkipField();
                break;
        }

        if (instance == null) {global::ProtoBufDataModel.All tmp = new global::ProtoBufDataModel.All(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}

        return instance;
    }
    /// <summary>
    /// Like Col, this reader creates nothing and fills only the fields present in the stream; _3
    /// supplies a default value when none is given.
    /// </summary>
    private static global::ProtoBufDataModel.Vec3 Read(global::ProtoBufDataModel.Vec3 instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            case 1: {
                var tmpX = source.ReadSingle();
                instance.X = tmpX;} break;
            case 2: {
                var tmpY = source.ReadSingle();
                instance.Y = tmpY;} break;
            case 3: {
                var tmpZ = source.ReadSingle();
                instance.Z = tmpZ;} break;
            default:
                source.SkipField();
                break;
        }
        return instance;
    }
    /// <summary>
    /// Four floats, X, Y, Z and W, are read the same way; _4 supplies the default value when none
    /// is given.
    /// </summary>
    private static global::ProtoBufDataModel.Quat Read(global::ProtoBufDataModel.Quat instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            case 1: {
                var tmpX = source.ReadSingle();
                instance.X = tmpX;} break;
            case 2: {
                var tmpY = source.ReadSingle();
                instance.Y = tmpY;} break;
            case 3: {
                var tmpZ = source.ReadSingle();
                instance.Z = tmpZ;} break;
            case 4: {
                var tmpW = source.ReadSingle();
                instance.W = tmpW;} break;
            default:
                source.SkipField();
                break;
        }
        return instance;
    }
    /// <summary>
    /// Field 1 is the only known field. It holds the repeated DecalInfo_NEW messages, and every
    /// other field is skipped.
    /// </summary>
    private static global::ProtoBufDataModel.DecalArea_NEW Read(global::ProtoBufDataModel.DecalArea_NEW instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            case 1: {
                if (instance == null) {global::ProtoBufDataModel.DecalArea_NEW tmp = new global::ProtoBufDataModel.DecalArea_NEW(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // Each decal is read from a null instance, so every element is a new
                // DecalInfo_NEW, even when the stream contains no fields for it. The decals are
                // appended to any list that already exists.
                var tmpDecals = instance.Decals;
                var tmpDecals_old = tmpDecals;
                // The field number is kept so that TryReadFieldHeader continues the run only for
                // more decals. A header with any other number ends the run, and the outer loop
                // handles it.
                int info = source.FieldNumber;
                do {
                    if(tmpDecals == null)
                    {
                        tmpDecals = new List<global::ProtoBufDataModel.DecalInfo_NEW>();
                    }                    
                    // Each decal is its own length-delimited message, so every element gets its
                    // own StartSubItem and EndSubItem pair. Nested readers stop at each decal's
                    // boundary and do not run into the next one.
                    ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                    var tmpDecal = Read((global::ProtoBufDataModel.DecalInfo_NEW)null, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                    tmpDecals.Add(tmpDecal);
                } while(source.TryReadFieldHeader(info));
                if(tmpDecals != tmpDecals_old)
                {
                    instance.Decals = tmpDecals;
                }} break;
            default:
                if (instance == null) {global::ProtoBufDataModel.DecalArea_NEW tmp = new global::ProtoBufDataModel.DecalArea_NEW(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                source.SkipField();
                break;
        }
        if (instance == null) {global::ProtoBufDataModel.DecalArea_NEW tmp = new global::ProtoBufDataModel.DecalArea_NEW(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}

        return instance;
    }
    /// <summary>
    /// Six fields are read: 1 is a boolean, 2 a nested Vec3, 3 a nested Quat, 4 a float, 5 a string
    /// and 6 a DecalType stored as an integer.
    /// </summary>
    private static global::ProtoBufDataModel.DecalInfo_NEW Read(global::ProtoBufDataModel.DecalInfo_NEW instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            case 1: {
                if (instance == null) {global::ProtoBufDataModel.DecalInfo_NEW tmp = new global::ProtoBufDataModel.DecalInfo_NEW(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // The boolean is read as a varint, and a single byte of 1 after the tag is the
                // usual encoding of true.
                var tmpInUse = source.ReadBoolean();
                instance.InUse = tmpInUse;} break;
            case 2: {
                if (instance == null) {global::ProtoBufDataModel.DecalInfo_NEW tmp = new global::ProtoBufDataModel.DecalInfo_NEW(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // The current offset is passed in so that missing X, Y or Z fields keep their
                // previous values.
                var tmp_oldvalue = instance.Offset;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpOffset = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                instance.Offset = tmpOffset;} break;
            case 3: {
                if (instance == null) {global::ProtoBufDataModel.DecalInfo_NEW tmp = new global::ProtoBufDataModel.DecalInfo_NEW(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // The current rotation is passed in so the Quat reader merges X, Y, Z and W. A
                // nested message that carries only W leaves the other three components as they
                // were.
                var tmp_oldvalue = instance.Rotation;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpRotation = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                instance.Rotation = tmpRotation;} break;
            case 4: {
                if (instance == null) {global::ProtoBufDataModel.DecalInfo_NEW tmp = new global::ProtoBufDataModel.DecalInfo_NEW(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // Scale is a fixed 32-bit float. The tag byte for field 4 with that wire type is
                // (4 << 3) | 5 = 37.
                var tmpScale = source.ReadSingle();
                instance.Scale = tmpScale;} break;
            case 5: {
                if (instance == null) {global::ProtoBufDataModel.DecalInfo_NEW tmp = new global::ProtoBufDataModel.DecalInfo_NEW(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // As with m_ConfigName, a null string never overwrites a name that is already set.
                var tmpDecalTexName = source.ReadString();
                if(tmpDecalTexName != null)
                {
                    instance.DecalTexName = tmpDecalTexName;
                }} break;
            case 6: {
                if (instance == null) {global::ProtoBufDataModel.DecalInfo_NEW tmp = new global::ProtoBufDataModel.DecalInfo_NEW(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // Values 0 to 3 are the only accepted decal types. Any other number throws through
                // ThrowEnumException.
                var tmpDecalType = source.ReadInt32();
                // The decal type starts from its default and is replaced only by a value from 0 to
                // 3. Any other number throws before the assignment below.
                global::ProtoBufDataModel.DecalType DecalType = default(global::ProtoBufDataModel.DecalType);
            switch(tmpDecalType)
                        {
                            case 0: DecalType = ProtoBufDataModel.DecalType.Sponsor;
                                break;
                            case 1: DecalType = ProtoBufDataModel.DecalType.Number;
                                break;
                            case 2: DecalType = ProtoBufDataModel.DecalType.Generic;
                                break;
                            case 3: DecalType = ProtoBufDataModel.DecalType.MAX;
                                break;
                            default: source.ThrowEnumException(typeof(ProtoBufDataModel.DecalType), tmpDecalType);
                            break;
                        }
                instance.DecalType = DecalType;} break;
            default:
                if (instance == null) {global::ProtoBufDataModel.DecalInfo_NEW tmp = new global::ProtoBufDataModel.DecalInfo_NEW(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                source.SkipField();
                break;
        }

        if (instance == null) {global::ProtoBufDataModel.DecalInfo_NEW tmp = new global::ProtoBufDataModel.DecalInfo_NEW(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}

        return instance;
    }
    /// <summary>
    /// Field 1 is a repeated list of nested DecalArea_NEW messages and field 2 is a repeated list
    /// of strings. Each reads as a run of consecutive headers with the same number.
    /// </summary>
    private static global::ProtoBufDataModel.AllDecal_NEW Read(global::ProtoBufDataModel.AllDecal_NEW instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            case 1: {
                if (instance == null) {global::ProtoBufDataModel.AllDecal_NEW tmp = new global::ProtoBufDataModel.AllDecal_NEW(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpDecalAreas = instance.DecalAreas;
                var tmpDecalAreas_old = tmpDecalAreas;
                int info = source.FieldNumber;
                do {
                    if(tmpDecalAreas == null)
                    {
                        tmpDecalAreas = new List<global::ProtoBufDataModel.DecalArea_NEW>();
                    }                    
                    ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                    // Every area starts from null, so the decal areas never merge with existing
                    // ones. They are appended as new objects.
                    var tmpDecalArea = Read((global::ProtoBufDataModel.DecalArea_NEW)null, source);
                    global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                    tmpDecalAreas.Add(tmpDecalArea);
                } while(source.TryReadFieldHeader(info));
                if(tmpDecalAreas != tmpDecalAreas_old)
                {
                    instance.DecalAreas = tmpDecalAreas;
                }} break;
            case 2: {
                if (instance == null) {global::ProtoBufDataModel.AllDecal_NEW tmp = new global::ProtoBufDataModel.AllDecal_NEW(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // Names are appended to any existing list. Reading the same stream twice into one
                // instance therefore doubles the entries: two names become four.
                var tmpDecalTexNames = instance.DecalTexNames;
                var tmpDecalTexNames_old = tmpDecalTexNames;
                int info = source.FieldNumber;
                do {
                    if(tmpDecalTexNames == null)
                    {
                        tmpDecalTexNames = new List<System.String>();
                    }
                    tmpDecalTexNames.Add(source.ReadString());
                } while(source.TryReadFieldHeader(info));
                if(tmpDecalTexNames != tmpDecalTexNames_old)
                {
                    instance.DecalTexNames = tmpDecalTexNames;
                }} break;
            default:
                if (instance == null) {global::ProtoBufDataModel.AllDecal_NEW tmp = new global::ProtoBufDataModel.AllDecal_NEW(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                source.SkipField();
                break;
        }
        if (instance == null) {global::ProtoBufDataModel.AllDecal_NEW tmp = new global::ProtoBufDataModel.AllDecal_NEW(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}

        return instance;
    }
    /// <summary>
    /// The same two-field layout is shared by every rcDictionaryHelper reader. Field 1 is the key
    /// list and field 2 is the value list, and only the value element type and its wire encoding
    /// differ between the overloads.
    /// </summary>
    private static global::ProtoBufDataModel.rcDictionaryHelper<uint> Read(global::ProtoBufDataModel.rcDictionaryHelper<uint> instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            case 1: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<uint> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<uint>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // Keys and values are stored as two parallel lists in separate fields. Nothing
                // here checks that they end up the same length, and duplicate keys are simply
                // appended.
                var tmpm_keyList = instance.m_keyList;
                var tmpm_keyList_old = tmpm_keyList;
                int info = source.FieldNumber;
                do {
                    if(tmpm_keyList == null)
                    {
                        tmpm_keyList = new List<System.String>();
                    }
                    // Keys are read as strings in all eight helper readers, whatever the type
                    // argument is. Only the value list uses T.
                    tmpm_keyList.Add(source.ReadString());
                } while(source.TryReadFieldHeader(info));
                if(tmpm_keyList != tmpm_keyList_old)
                {
                    instance.m_keyList = tmpm_keyList;
                }} break;
            case 2: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<uint> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<uint>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // The value list is created before the wire type is checked, so even an empty
                // packed block leaves a non-null list behind.
                var tmpm_valueList = instance.m_valueList;
                var tmpm_valueList_old = tmpm_valueList;
                if(tmpm_valueList == null)
                {
                    tmpm_valueList = new List<uint>();
                }
                // A length-delimited wire type means the values are packed into one block, for
                // example three uints as a single length prefix followed by three varints. Any
                // other wire type means one value per field header, so both encodings are
                // accepted.
                if(source.WireType == ProtoBuf.WireType.String)
                {
                    ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                    // HasSubValue returns false once the packed block's length is used up, which
                    // ends the loop at the block boundary.
                    while(ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source))
                    {
                        // Each value is a varint. For example, 300 is stored as the two bytes AC
                        // 02, and the packed block for [1, 2, 300] has a length of 4 and the bytes
                        // 01 02 AC 02.
                        tmpm_valueList.Add(source.ReadUInt32());
                    }
                    global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                }
                else
                {
                    // In the unpacked form each value follows its own tag. For field 2 with the
                    // varint wire type that tag is (2 << 3) | 0 = 16, so [1, 2] arrives as 10 01
                    // 10 02 in hex.
                    int info = source.FieldNumber;
                    do {
                        tmpm_valueList.Add(source.ReadUInt32());
                    } while(source.TryReadFieldHeader(info));
                }
                // This mirrors the key list: the property is set only when a new list was created.
                // An existing list has already grown in place.
                if(tmpm_valueList != tmpm_valueList_old)
                {
                    instance.m_valueList = tmpm_valueList;
                }} break;
            default:
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<uint> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<uint>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                source.SkipField();
                break;
        }
        if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<uint> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<uint>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}

        return instance;
    }
    /// <summary>
    /// This matches the uint reader except that values go through ReadInt32, so a packed -1 uses
    /// ten bytes inside the block while 7 uses one.
    /// </summary>
    private static global::ProtoBufDataModel.rcDictionaryHelper<int> Read(global::ProtoBufDataModel.rcDictionaryHelper<int> instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            case 1: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<int> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<int>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_keyList = instance.m_keyList;
                var tmpm_keyList_old = tmpm_keyList;
                int info = source.FieldNumber;
                do {
                    if(tmpm_keyList == null)
                    {
                        tmpm_keyList = new List<System.String>();
                    }
                    tmpm_keyList.Add(source.ReadString());
                } while(source.TryReadFieldHeader(info));
                if(tmpm_keyList != tmpm_keyList_old)
                {
                    instance.m_keyList = tmpm_keyList;
                }} break;
            case 2: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<int> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<int>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_valueList = instance.m_valueList;
                var tmpm_valueList_old = tmpm_valueList;
                if(tmpm_valueList == null)
                {
                    tmpm_valueList = new List<int>();
                }
                if(source.WireType == ProtoBuf.WireType.String)
                {
                    ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                    while(ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source))
                    {
                        tmpm_valueList.Add(source.ReadInt32());
                    }
                    global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                }
                else
                {
                    int info = source.FieldNumber;
                    do {
                        tmpm_valueList.Add(source.ReadInt32());
                    } while(source.TryReadFieldHeader(info));
                }
                if(tmpm_valueList != tmpm_valueList_old)
                {
                    instance.m_valueList = tmpm_valueList;
                }} break;
            default:
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<int> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<int>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                source.SkipField();
                break;
        }
        if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<int> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<int>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}

        return instance;
    }
    /// <summary>
    /// Same layout as the other helpers, with each value read by ReadInt64 as a varint of up to ten
    /// bytes.
    /// </summary>
    private static global::ProtoBufDataModel.rcDictionaryHelper<long> Read(global::ProtoBufDataModel.rcDictionaryHelper<long> instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            case 1: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<long> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<long>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_keyList = instance.m_keyList;
                var tmpm_keyList_old = tmpm_keyList;
                int info = source.FieldNumber;
                do {
                    if(tmpm_keyList == null)
                    {
                        tmpm_keyList = new List<System.String>();
                    }
                    tmpm_keyList.Add(source.ReadString());
                } while(source.TryReadFieldHeader(info));
                if(tmpm_keyList != tmpm_keyList_old)
                {
                    instance.m_keyList = tmpm_keyList;
                }} break;
            case 2: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<long> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<long>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_valueList = instance.m_valueList;
                var tmpm_valueList_old = tmpm_valueList;
                if(tmpm_valueList == null)
                {
                    tmpm_valueList = new List<long>();
                }
                if(source.WireType == ProtoBuf.WireType.String)
                {
                    ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                    while(ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source))
                    {
                        tmpm_valueList.Add(source.ReadInt64());
                    }
                    global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                }
                else
                {
                    int info = source.FieldNumber;
                    do {
                        tmpm_valueList.Add(source.ReadInt64());
                    } while(source.TryReadFieldHeader(info));
                }
                if(tmpm_valueList != tmpm_valueList_old)
                {
                    instance.m_valueList = tmpm_valueList;
                }} break;
            default:
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<long> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<long>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                source.SkipField();
                break;
        }
        if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<long> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<long>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}

        return instance;
    }
    /// <summary>
    /// Same layout as the other helpers, but values are fixed 32-bit floats instead of varints,
    /// which changes the packed check below.
    /// </summary>
    private static global::ProtoBufDataModel.rcDictionaryHelper<float> Read(global::ProtoBufDataModel.rcDictionaryHelper<float> instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            case 1: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<float> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<float>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_keyList = instance.m_keyList;
                var tmpm_keyList_old = tmpm_keyList;
                int info = source.FieldNumber;
                do {
                    if(tmpm_keyList == null)
                    {
                        tmpm_keyList = new List<System.String>();
                    }
                    tmpm_keyList.Add(source.ReadString());
                } while(source.TryReadFieldHeader(info));
                if(tmpm_keyList != tmpm_keyList_old)
                {
                    instance.m_keyList = tmpm_keyList;
                }} break;
            case 2: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<float> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<float>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_valueList = instance.m_valueList;
                var tmpm_valueList_old = tmpm_valueList;
                if(tmpm_valueList == null)
                {
                    tmpm_valueList = new List<float>();
                }
                if(source.WireType == ProtoBuf.WireType.String)
                {
                    ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                    // Floats are packed as fixed 4-byte values instead of varints, so the packed
                    // check uses Fixed32.
                    while(ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Fixed32, source))
                    {
                        // Each float takes exactly four bytes, so a packed block of three floats
                        // has a length prefix of 12 and yields three list entries.
                        tmpm_valueList.Add(source.ReadSingle());
                    }
                    global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                }
                else
                {
                    int info = source.FieldNumber;
                    do {
                        tmpm_valueList.Add(source.ReadSingle());
                    } while(source.TryReadFieldHeader(info));
                }
                if(tmpm_valueList != tmpm_valueList_old)
                {
                    instance.m_valueList = tmpm_valueList;
                }} break;
            default:
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<float> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<float>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                source.SkipField();
                break;
        }
        if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<float> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<float>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}

        return instance;
    }
    /// <summary>
    /// Same layout as the other helpers, with each value a fixed 64-bit double.
    /// </summary>
    private static global::ProtoBufDataModel.rcDictionaryHelper<double> Read(global::ProtoBufDataModel.rcDictionaryHelper<double> instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            case 1: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<double> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<double>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_keyList = instance.m_keyList;
                var tmpm_keyList_old = tmpm_keyList;
                int info = source.FieldNumber;
                do {
                    if(tmpm_keyList == null)
                    {
                        tmpm_keyList = new List<System.String>();
                    }
                    tmpm_keyList.Add(source.ReadString());
                } while(source.TryReadFieldHeader(info));
                if(tmpm_keyList != tmpm_keyList_old)
                {
                    instance.m_keyList = tmpm_keyList;
                }} break;
            case 2: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<double> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<double>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_valueList = instance.m_valueList;
                var tmpm_valueList_old = tmpm_valueList;
                if(tmpm_valueList == null)
                {
                    tmpm_valueList = new List<double>();
                }
                if(source.WireType == ProtoBuf.WireType.String)
                {
                    ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                    // Doubles are packed as fixed 8-byte values, so the packed check uses Fixed64.
                    while(ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Fixed64, source))
                    {
                        // Each double takes eight bytes, so a packed block of length 16 yields two
                        // values.
                        tmpm_valueList.Add(source.ReadDouble());
                    }
                    global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                }
                else
                {
                    int info = source.FieldNumber;
                    do {
                        tmpm_valueList.Add(source.ReadDouble());
                    } while(source.TryReadFieldHeader(info));
                }
                if(tmpm_valueList != tmpm_valueList_old)
                {
                    instance.m_valueList = tmpm_valueList;
                }} break;
            default:
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<double> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<double>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                source.SkipField();
                break;
        }
        if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<double> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<double>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}

        return instance;
    }
    /// <summary>
    /// Same layout as the other helpers, but each value is stored as an unsigned varint and cast to
    /// char.
    /// </summary>
    private static global::ProtoBufDataModel.rcDictionaryHelper<char> Read(global::ProtoBufDataModel.rcDictionaryHelper<char> instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            case 1: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<char> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<char>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_keyList = instance.m_keyList;
                var tmpm_keyList_old = tmpm_keyList;
                int info = source.FieldNumber;
                do {
                    if(tmpm_keyList == null)
                    {
                        tmpm_keyList = new List<System.String>();
                    }
                    tmpm_keyList.Add(source.ReadString());
                } while(source.TryReadFieldHeader(info));
                if(tmpm_keyList != tmpm_keyList_old)
                {
                    instance.m_keyList = tmpm_keyList;
                }} break;
            case 2: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<char> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<char>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_valueList = instance.m_valueList;
                var tmpm_valueList_old = tmpm_valueList;
                if(tmpm_valueList == null)
                {
                    tmpm_valueList = new List<char>();
                }
                if(source.WireType == ProtoBuf.WireType.String)
                {
                    ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                    while(ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source))
                    {
                        // Each char is read as an unsigned 16-bit varint and cast, so it keeps a
                        // single UTF-16 code unit.
                        tmpm_valueList.Add((char)source.ReadUInt16());
                    }
                    global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                }
                else
                {
                    int info = source.FieldNumber;
                    do {
                        // The unpacked form applies the same cast. A value of 65 read here becomes
                        // the char 'A'.
                        tmpm_valueList.Add((char)source.ReadUInt16());
                    } while(source.TryReadFieldHeader(info));
                }
                if(tmpm_valueList != tmpm_valueList_old)
                {
                    instance.m_valueList = tmpm_valueList;
                }} break;
            default:
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<char> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<char>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                source.SkipField();
                break;
        }
        if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<char> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<char>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}

        return instance;
    }
    /// <summary>
    /// Both lists hold strings here, so fields 1 and 2 use the same repeated-string loop.
    /// </summary>
    private static global::ProtoBufDataModel.rcDictionaryHelper<string> Read(global::ProtoBufDataModel.rcDictionaryHelper<string> instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            case 1: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<string> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<string>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_keyList = instance.m_keyList;
                var tmpm_keyList_old = tmpm_keyList;
                int info = source.FieldNumber;
                do {
                    if(tmpm_keyList == null)
                    {
                        tmpm_keyList = new List<System.String>();
                    }
                    tmpm_keyList.Add(source.ReadString());
                } while(source.TryReadFieldHeader(info));
                if(tmpm_keyList != tmpm_keyList_old)
                {
                    instance.m_keyList = tmpm_keyList;
                }} break;
            case 2: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<string> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<string>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_valueList = instance.m_valueList;
                var tmpm_valueList_old = tmpm_valueList;
                // String values are length-delimited themselves and cannot be packed, so only the
                // repeated-header form is read here.
                int info = source.FieldNumber;
                do {
                    // Unlike the numeric helpers, this list is created inside the loop, which runs
                    // at least once. Either way, a field 2 in the stream leaves a non-null list.
                    if(tmpm_valueList == null)
                    {
                        tmpm_valueList = new List<System.String>();
                    }
                    tmpm_valueList.Add(source.ReadString());
                } while(source.TryReadFieldHeader(info));
                if(tmpm_valueList != tmpm_valueList_old)
                {
                    instance.m_valueList = tmpm_valueList;
                }} break;
            default:
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<string> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<string>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                source.SkipField();
                break;
        }
        if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<string> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<string>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}

        return instance;
    }
    /// <summary>
    /// Same layout as the other helpers, with each value a boolean varint.
    /// </summary>
    private static global::ProtoBufDataModel.rcDictionaryHelper<bool> Read(global::ProtoBufDataModel.rcDictionaryHelper<bool> instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            case 1: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<bool> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<bool>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_keyList = instance.m_keyList;
                var tmpm_keyList_old = tmpm_keyList;
                int info = source.FieldNumber;
                do {
                    if(tmpm_keyList == null)
                    {
                        tmpm_keyList = new List<System.String>();
                    }
                    tmpm_keyList.Add(source.ReadString());
                } while(source.TryReadFieldHeader(info));
                if(tmpm_keyList != tmpm_keyList_old)
                {
                    instance.m_keyList = tmpm_keyList;
                }} break;
            case 2: {
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<bool> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<bool>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmpm_valueList = instance.m_valueList;
                var tmpm_valueList_old = tmpm_valueList;
                if(tmpm_valueList == null)
                {
                    tmpm_valueList = new List<bool>();
                }
                if(source.WireType == ProtoBuf.WireType.String)
                {
                    ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                    while(ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, source))
                    {
                        // Each boolean takes one byte in the block, so a packed [true, false,
                        // true] has a length of 3 and the bytes 01 00 01.
                        tmpm_valueList.Add(source.ReadBoolean());
                    }
                    global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                }
                else
                {
                    int info = source.FieldNumber;
                    do {
                        tmpm_valueList.Add(source.ReadBoolean());
                    } while(source.TryReadFieldHeader(info));
                }
                if(tmpm_valueList != tmpm_valueList_old)
                {
                    instance.m_valueList = tmpm_valueList;
                }} break;
            default:
                if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<bool> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<bool>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                source.SkipField();
                break;
        }
        if (instance == null) {global::ProtoBufDataModel.rcDictionaryHelper<bool> tmp = new global::ProtoBufDataModel.rcDictionaryHelper<bool>(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}

        return instance;
    }
    /// <summary>
    /// Eight nested tables are read in field order 1 to 8, with uint, int, long, float, double,
    /// char, string and bool values. Each one goes through the matching rcDictionaryHelper reader.
    /// </summary>
    private static global::ProtoBufDataModel.rcWinUniSerialisationInfo Read(global::ProtoBufDataModel.rcWinUniSerialisationInfo instance, ProtoBuf.ProtoReader source)
    {
        int field;
        while((field = source.ReadFieldHeader()) > 0)
        switch(field)
        {
            case 1: {
                if (instance == null) {global::ProtoBufDataModel.rcWinUniSerialisationInfo tmp = new global::ProtoBufDataModel.rcWinUniSerialisationInfo(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                // Each typed table is merged into the one already held. A null result leaves the
                // stored table unchanged.
                var tmp_oldvalue = instance.m_serialisedData_Uint;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                // The static type of tmp_oldvalue selects the rcDictionaryHelper overload with the
                // matching type argument. Fields 1 to 8 therefore each reach a different reader
                // without the key table.
                var tmpm_serialisedData_Uint = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                if(tmpm_serialisedData_Uint != null)
                {
                    instance.m_serialisedData_Uint = tmpm_serialisedData_Uint;
                }} break;
            case 2: {
                if (instance == null) {global::ProtoBufDataModel.rcWinUniSerialisationInfo tmp = new global::ProtoBufDataModel.rcWinUniSerialisationInfo(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmp_oldvalue = instance.m_serialisedData_Int;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_serialisedData_Int = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                if(tmpm_serialisedData_Int != null)
                {
                    instance.m_serialisedData_Int = tmpm_serialisedData_Int;
                }} break;
            case 3: {
                if (instance == null) {global::ProtoBufDataModel.rcWinUniSerialisationInfo tmp = new global::ProtoBufDataModel.rcWinUniSerialisationInfo(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmp_oldvalue = instance.m_serialisedData_Long;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_serialisedData_Long = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                if(tmpm_serialisedData_Long != null)
                {
                    instance.m_serialisedData_Long = tmpm_serialisedData_Long;
                }} break;
            case 4: {
                if (instance == null) {global::ProtoBufDataModel.rcWinUniSerialisationInfo tmp = new global::ProtoBufDataModel.rcWinUniSerialisationInfo(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmp_oldvalue = instance.m_serialisedData_Float;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_serialisedData_Float = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                if(tmpm_serialisedData_Float != null)
                {
                    instance.m_serialisedData_Float = tmpm_serialisedData_Float;
                }} break;
            case 5: {
                if (instance == null) {global::ProtoBufDataModel.rcWinUniSerialisationInfo tmp = new global::ProtoBufDataModel.rcWinUniSerialisationInfo(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmp_oldvalue = instance.m_serialisedData_Double;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_serialisedData_Double = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                if(tmpm_serialisedData_Double != null)
                {
                    instance.m_serialisedData_Double = tmpm_serialisedData_Double;
                }} break;
            case 6: {
                if (instance == null) {global::ProtoBufDataModel.rcWinUniSerialisationInfo tmp = new global::ProtoBufDataModel.rcWinUniSerialisationInfo(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmp_oldvalue = instance.m_serialisedData_Char;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_serialisedData_Char = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                if(tmpm_serialisedData_Char != null)
                {
                    instance.m_serialisedData_Char = tmpm_serialisedData_Char;
                }} break;
            case 7: {
                if (instance == null) {global::ProtoBufDataModel.rcWinUniSerialisationInfo tmp = new global::ProtoBufDataModel.rcWinUniSerialisationInfo(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmp_oldvalue = instance.m_serialisedData_String;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_serialisedData_String = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                if(tmpm_serialisedData_String != null)
                {
                    instance.m_serialisedData_String = tmpm_serialisedData_String;
                }} break;
            case 8: {
                if (instance == null) {global::ProtoBufDataModel.rcWinUniSerialisationInfo tmp = new global::ProtoBufDataModel.rcWinUniSerialisationInfo(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                var tmp_oldvalue = instance.m_serialisedData_Bool;
                ProtoBuf.SubItemToken tmp_token = ProtoBuf.ProtoReader.StartSubItem(source);
                var tmpm_serialisedData_Bool = global::rcSerialiser.Read(tmp_oldvalue, source);
                global::ProtoBuf.ProtoReader.EndSubItem(tmp_token, source);
                if(tmpm_serialisedData_Bool != null)
                {
                    instance.m_serialisedData_Bool = tmpm_serialisedData_Bool;
                }} break;
            default:
                if (instance == null) {global::ProtoBufDataModel.rcWinUniSerialisationInfo tmp = new global::ProtoBufDataModel.rcWinUniSerialisationInfo(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}
                source.SkipField();
                break;
        }
        if (instance == null) {global::ProtoBufDataModel.rcWinUniSerialisationInfo tmp = new global::ProtoBufDataModel.rcWinUniSerialisationInfo(); ProtoBuf.ProtoReader.NoteObject(tmp, source); instance = tmp;}

        return instance;
    }
    /// <summary>
    /// This reads a bare enum value, not a message, so there is no field loop. It applies the same
    /// 0 to 3 mapping and throws on any other number.
    /// </summary>
    private static global::ProtoBufDataModel.NumberPatternType Read(global::ProtoBufDataModel.NumberPatternType instance, ProtoBuf.ProtoReader source)
    {
        // The integer is read directly from the current position. The caller must already have
        // consumed the header for this value.
        var tmp = source.ReadInt32();
        global::ProtoBufDataModel.NumberPatternType obj = default(global::ProtoBufDataModel.NumberPatternType);
        switch(tmp)
        {
            case 0: obj = ProtoBufDataModel.NumberPatternType.RGB;
                break;
            case 1: obj = ProtoBufDataModel.NumberPatternType.RBG;
                break;
            case 2: obj = ProtoBufDataModel.NumberPatternType.FBG;
                break;
            case 3: obj = ProtoBufDataModel.NumberPatternType.BRG;
                break;
            default: source.ThrowEnumException(typeof(ProtoBufDataModel.NumberPatternType), tmp);
            break;
        }
        return obj;
    }
    /// <summary>
    /// This reads a bare DecalType value, which must be 0 to 3; any other number throws.
    /// </summary>
    private static global::ProtoBufDataModel.DecalType Read(global::ProtoBufDataModel.DecalType instance, ProtoBuf.ProtoReader source)
    {
        // As with NumberPatternType, the instance argument plays no part. The result depends only
        // on the integer in the stream.
        var tmp = source.ReadInt32();
        global::ProtoBufDataModel.DecalType obj = default(global::ProtoBufDataModel.DecalType);
        switch(tmp)
        {
            case 0: obj = ProtoBufDataModel.DecalType.Sponsor;
                break;
            case 1: obj = ProtoBufDataModel.DecalType.Number;
                break;
            case 2: obj = ProtoBufDataModel.DecalType.Generic;
                break;
            case 3: obj = ProtoBufDataModel.DecalType.MAX;
                break;
            default: source.ThrowEnumException(typeof(ProtoBufDataModel.DecalType), tmp);
            break;
        }
        return obj;
    }
    /// <summary>
    /// The index in knownTypes is the key that Deserialize switches on. Reordering, inserting or
    /// removing an entry moves every later key, so both lists must change together. A type not in
    /// the list gives -1, which falls to the default branch in Deserialize.
    /// </summary>
    protected override int GetKeyImpl(Type type)
    {
        // Array.IndexOf compares with Type equality. Only the exact closed generic types listed
        // map to a key; for example, rcDictionaryHelper<short> would get -1.
        return Array.IndexOf(knownTypes, type);
    }
    /// <summary>
    /// Keys 0, 3, 4, 17 and 18 go through the _N wrappers because value arrives boxed and may be
    /// null. The other keys are cast directly, because their readers accept a null instance and
    /// create one themselves.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoBuf.ProtoReader source)
    {
        // Keys match indexes in knownTypes, so key 2 reads an All and key 16 reads an
        // rcWinUniSerialisationInfo.
        switch(key)
        {
            // Unknown keys, including -1 from GetKeyImpl, return null instead of throwing.
            default: return null;
            // Key 0 is Col. A null value becomes default(Col) inside _0 before the fields are
            // read.
            case 0: return _0(value, source);
            // Casting a null object to PaintArea gives a null reference, and the reader then
            // creates the instance. A value of a different type would make the cast throw
            // InvalidCastException.
            case 1: return Read((global::ProtoBufDataModel.PaintArea)value, source);
            case 2: return Read((global::ProtoBufDataModel.All)value, source);
            case 3: return _3(value, source);
            case 4: return _4(value, source);
            case 5: return Read((global::ProtoBufDataModel.DecalArea_NEW)value, source);
            case 6: return Read((global::ProtoBufDataModel.DecalInfo_NEW)value, source);
            case 7: return Read((global::ProtoBufDataModel.AllDecal_NEW)value, source);
            // Keys 8 to 15 cover the eight rcDictionaryHelper closed types in the same order as
            // knownTypes: uint, int, long, float, double, char, string, bool.
            case 8: return Read((global::ProtoBufDataModel.rcDictionaryHelper<uint>)value, source);
            case 9: return Read((global::ProtoBufDataModel.rcDictionaryHelper<int>)value, source);
            case 10: return Read((global::ProtoBufDataModel.rcDictionaryHelper<long>)value, source);
            case 11: return Read((global::ProtoBufDataModel.rcDictionaryHelper<float>)value, source);
            case 12: return Read((global::ProtoBufDataModel.rcDictionaryHelper<double>)value, source);
            case 13: return Read((global::ProtoBufDataModel.rcDictionaryHelper<char>)value, source);
            case 14: return Read((global::ProtoBufDataModel.rcDictionaryHelper<string>)value, source);
            case 15: return Read((global::ProtoBufDataModel.rcDictionaryHelper<bool>)value, source);
            // Key 16 passes an existing rcWinUniSerialisationInfo through, so its tables are
            // merged into rather than replaced.
            case 16: return Read((global::ProtoBufDataModel.rcWinUniSerialisationInfo)value, source);
            // Keys 17 and 18 read bare enum integers. Their wrappers accept a null value, but the
            // enum readers never look at the instance they are given.
            case 17: return _17(value, source);
            case 18: return _18(value, source);
        }
    }
    /// <summary>
    /// A null boxed value is replaced by default(Col), so reading always starts from a value. No
    /// object is created or noted for these types.
    /// </summary>
    internal static object _0(object value, ProtoBuf.ProtoReader source) { return value == null
                    ? global::rcSerialiser.Read(default(global::ProtoBufDataModel.Col), source)
                    : global::rcSerialiser.Read((global::ProtoBufDataModel.Col)value, source); }
    /// <summary>
    /// Vec3 gets the same treatment as Col: a null value is replaced by default(Vec3), and the
    /// result of the read is returned boxed.
    /// </summary>
    internal static object _3(object value, ProtoBuf.ProtoReader source) { return value == null
                    ? global::rcSerialiser.Read(default(global::ProtoBufDataModel.Vec3), source)
                    : global::rcSerialiser.Read((global::ProtoBufDataModel.Vec3)value, source); }
    /// <summary>
    /// Quat is handled the same way, starting from default(Quat) when no value is supplied.
    /// </summary>
    internal static object _4(object value, ProtoBuf.ProtoReader source) { return value == null
                    ? global::rcSerialiser.Read(default(global::ProtoBufDataModel.Quat), source)
                    : global::rcSerialiser.Read((global::ProtoBufDataModel.Quat)value, source); }
    /// <summary>
    /// Both branches give the same result, because the NumberPatternType reader uses only the
    /// integer in the stream. For example, 1 always yields RBG.
    /// </summary>
    internal static object _17(object value, ProtoBuf.ProtoReader source) { return value == null
                    ? global::rcSerialiser.Read(default(global::ProtoBufDataModel.NumberPatternType), source)
                    : global::rcSerialiser.Read((global::ProtoBufDataModel.NumberPatternType)value, source); }
    /// <summary>
    /// DecalType follows the same pattern. A stream value of 2 yields Generic whether or not a
    /// value was passed in.
    /// </summary>
    internal static object _18(object value, ProtoBuf.ProtoReader source) { return value == null
                    ? global::rcSerialiser.Read(default(global::ProtoBufDataModel.DecalType), source)
                    : global::rcSerialiser.Read((global::ProtoBufDataModel.DecalType)value, source); }
    /// <summary>
    /// The model only reads; the game never writes with it.
    /// </summary>
    protected override void Serialize(int key, object value, ProtoBuf.ProtoWriter dest) { throw new NotSupportedException("rcSerialiser only reads"); }
}
