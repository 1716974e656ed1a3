/*
 * Finds leaked Unity objects by comparing two snapshots of everything
 * `Resources.FindObjectsOfTypeAll` reports, split into eight categories. The first `TakeSnapshot`
 * call fills `initialResources` as the baseline, and each later call overwrites
 * `currentResources`. `DrawLeakButtons` then lists the objects found in the current snapshot but
 * not in the baseline. Separately, `SnapshotLoadedResources` turns a fresh snapshot into numbered
 * text lines with mesh and texture size estimates, split into chunks for display.
 * `DrawLoadedButtons` copies the chunk list of the chosen category into `loadedObjects`. Static
 * helpers at the end empty the invocation list of a delegate field passed by reference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class rcLeakChecker : MonoBehaviour
{
	/// <summary>
	/// Baseline snapshot, filled only by the first `TakeSnapshot` call on this component.
	/// </summary>
	private LeakTracker initialResources;
	/// <summary>
	/// Snapshot filled by every `TakeSnapshot` call after the first, so it always holds the latest
	/// one.
	/// </summary>
	private LeakTracker currentResources;

    /// <summary>
    /// Newline-separated names of the objects the last pressed leak button found, built by
    /// `GetLeakedObjects`.
    /// </summary>
    private string leakedObjects = string.Empty;
    private Vector2 scrollPosition;
    /// <summary>
    /// A 1x1 black pixel at 75% alpha, made in `Awake` and used as the scroll view background.
    /// </summary>
    private Texture2D blankTexture;

    public int loadedObjectsMaxToDisplay = 300;

    /// <summary>
    /// Holds the text made by the last `SnapshotLoadedResources` call; its lists stay null until
    /// that call.
    /// </summary>
    private Results loadedResults = new Results();
    /// <summary>
    /// Points at one of the chunk lists in `loadedResults`, chosen by the last pressed
    /// loaded-resources button.
    /// </summary>
    private List<string> loadedObjects;

    private string textureMemory = string.Empty;
    private string meshMemory = string.Empty;
    private string animationMemory = string.Empty;
    private string materialMemory = string.Empty;
    private string audioClipsMemory = string.Empty;

    /// <summary>
    /// Counts `TakeSnapshot` calls; zero means the baseline has not been taken yet.
    /// </summary>
    private int snapshotCount = 0;
    private bool showLoadedResources = false;

    private GUIStyle labelStyle;
    private GUIStyle buttonStyle;
    private GUIStyle scrollViewStyle;
    private GUIStyle toggleStyle;
    private GUIStyle textAreaStyle;
    private GUIStyle vertScrollBarStyle;

    /// <summary>
    /// Per-category text for one snapshot: one line per object, plus the same lines joined into
    /// multi-line chunk strings.
    /// </summary>
    class Results
    {
        public List<string> objects {get; private set;}
        public List<string> textures {get; private set;}
        public List<string> audioClips {get; private set;}
        public List<string> meshes {get; private set;}
        public List<string> materials {get; private set;}
        public List<string> gameObjects {get; private set;}
        public List<string> components {get; private set;}
        public List<string> animations {get; private set;}

        /// <summary>
        /// Chunk lists built from the lists above by `CatItems`, one entry per block of lines.
        /// </summary>
        public List<string> cattedObjects {get; private set;}
        public List<string> cattedTextures {get; private set;}
        public List<string> cattedAudioClips {get; private set;}
        public List<string> cattedMeshes {get; private set;}
        public List<string> cattedMaterials {get; private set;}
        public List<string> cattedGameObjects {get; private set;}
        public List<string> cattedComponents {get; private set;}
        public List<string> cattedAnimations {get; private set;}

        /// <summary>
        /// Builds the eight line lists from the tracker's arrays, then chunks each one. The tracker
        /// must have taken a snapshot first, because `GetLoadedObjects` sorts its arrays in place.
        /// </summary>
        public void Set(LeakTracker leakTracker)
        {
            objects = LeakTracker.GetLoadedObjects(leakTracker.objects);
            textures = LeakTracker.GetLoadedObjects(leakTracker.textures);
            audioClips = LeakTracker.GetLoadedObjects(leakTracker.audioClips);
            meshes = LeakTracker.GetLoadedObjects(leakTracker.meshes);
            materials = LeakTracker.GetLoadedObjects(leakTracker.materials);
            gameObjects = LeakTracker.GetLoadedObjects(leakTracker.gameObjects);
            components = LeakTracker.GetLoadedObjects(leakTracker.components);
            animations = LeakTracker.GetLoadedObjects(leakTracker.animations);

            cattedObjects = CatItems(objects);
            cattedTextures = CatItems(textures);
            cattedAudioClips = CatItems(audioClips);
            cattedMeshes = CatItems(meshes);
            cattedMaterials = CatItems(materials);
            cattedGameObjects = CatItems(gameObjects);
            cattedComponents = CatItems(components);
            cattedAnimations = CatItems(animations);
        }

        /// <summary>
        /// Joins the items into strings of newline-terminated lines. A chunk is closed when its
        /// counter passes `itemsPerCat`, so each full chunk holds 257 lines. For example, 600 items
        /// give chunks of 257, 257 and 86 lines. An empty input gives an empty list.
        /// </summary>
        public List<string> CatItems(List<string> items)
        {
            var result = new List<string>();
            int itemsPerCat = 256;
            int itemCount = 0;
            var sb = new System.Text.StringBuilder();
            foreach (string item in items)
            {
                sb.AppendLine(item);
                ++itemCount;

                if (itemCount > itemsPerCat)
                {
                    string allItems = sb.ToString();
                    result.Add(allItems);
                    itemCount = 0;
                    // Resets the builder so the next chunk starts empty while the builder is
                    // reused.
                    sb.Length = 0;
                }
            }
            // Adds the last, partly filled chunk, which the loop never closes.
            if (sb.Length > 0)
            {
                string allItems = sb.ToString();
                result.Add(allItems);
            }

            return result;
        }
    }

    /// <summary>
    /// Orders Unity objects by name, ignoring case, for `Array.Sort`.
    /// </summary>
    public class SortByName : IComparer
    {
        public int Compare(object x, object y)
        {
            UnityEngine.Object a = x as UnityEngine.Object;
            UnityEngine.Object b = y as UnityEngine.Object;

            // Unity's `==` treats destroyed objects as null too, so any null, destroyed or
            // non-Unity entry compares as equal to everything.
            if (a == null || b == null)
                return 0;

            return (new CaseInsensitiveComparer()).Compare(a.name,b.name);
        }
    }

	/// <summary>
	/// One snapshot of the loaded objects, split into eight arrays, plus static helpers that format
	/// and size them.
	/// </summary>
	private class LeakTracker
    {
		public UnityEngine.Object[] objects;
		public UnityEngine.Object[] textures;
        public UnityEngine.Object[] audioClips;
		public UnityEngine.Object[] meshes;
		public UnityEngine.Object[] materials;
		public UnityEngine.Object[] gameObjects;
		public UnityEngine.Object[] components;
		public UnityEngine.Object[] animations;

        /// <summary>
        /// True once `TakeSnapshot` has filled the arrays.
        /// </summary>
        public bool Valid { get { return objects != null; } }

        /// <summary>
        /// Fills every array from `Resources.FindObjectsOfTypeAll`. That call also returns assets
        /// and inactive or hidden objects, not only objects in the scene. The `Object` lookup
        /// resolves to `UnityEngine.Object` because of the `using UnityEngine` directive, so
        /// `objects` holds every loaded object.
        /// </summary>
        public void TakeSnapshot()
        {
			objects = Resources.FindObjectsOfTypeAll(typeof(Object));
			textures = Resources.FindObjectsOfTypeAll(typeof(Texture));
            audioClips = Resources.FindObjectsOfTypeAll(typeof(AudioClip));
			meshes = Resources.FindObjectsOfTypeAll(typeof(Mesh));
			materials = Resources.FindObjectsOfTypeAll(typeof(Material));
			gameObjects = Resources.FindObjectsOfTypeAll(typeof(GameObject));
			components = Resources.FindObjectsOfTypeAll(typeof(Component));	
			animations = Resources.FindObjectsOfTypeAll(typeof(Animation));
        }

        /// <summary>
        /// Converts bytes to mebibytes by dividing by 1024 twice; for example, 1048576 bytes gives
        /// 1.0.
        /// </summary>
        public static float GetMb(long numBytes)
        {
            float numKb = numBytes / 1024.0f;
            float numMb = numKb / 1024.0f;
            return numMb;
        }

        /// <summary>
        /// Sums two figures over the array and returns them as " (x Mb) Native (y Mb)". The first
        /// figure counts the estimates for meshes and 2D textures only. The second adds
        /// `Profiler.GetRuntimeMemorySize` for meshes, 2D textures, animations, materials and audio
        /// clips. Null entries and other types add nothing. Both totals are `int` byte counts.
        /// </summary>
        public static string ApproxLoadedObjectsBytes(UnityEngine.Object[] current)
        {
            int totalApprox = 0;
            int totalNative = 0;
            foreach (UnityEngine.Object currentObject in current)
            {
                if (currentObject != null)
                {
                    if (currentObject is Mesh)
                    {
                        Mesh currentMesh = currentObject as Mesh;
                        totalApprox += LeakTracker.ApproxMeshBytes(currentMesh);
                        totalNative += Profiler.GetRuntimeMemorySize(currentMesh);
                    }
                    else if (currentObject is Texture2D)
                    {
                        Texture2D currentTexture = currentObject as Texture2D;
                        totalApprox += LeakTracker.ApproxTextureBytes(currentTexture);
                        totalNative += Profiler.GetRuntimeMemorySize(currentTexture);
                    }
                    else if (currentObject is Animation)
                    {
                        Animation currentAnimation = currentObject as Animation;
                        totalNative += Profiler.GetRuntimeMemorySize(currentAnimation);
                    }
                    else if (currentObject is Material)
                    {
                        Material currentMaterial = currentObject as Material;
                        totalNative += Profiler.GetRuntimeMemorySize(currentMaterial);
                    }
                    else if (currentObject is AudioClip)
                    {
                        AudioClip audioClip = currentObject as AudioClip;
                        totalNative += Profiler.GetRuntimeMemorySize(audioClip);
                    }
                }
            }

            string total = " (" + GetMb(totalApprox).ToString("N2") + " Mb)";
            total += " Native (" + GetMb(totalNative).ToString("N2") + " Mb)";
            return total;
        }

        /// <summary>
        /// Sorts the array in place by name, then makes one line per entry: "index: name" plus
        /// type-specific details. For example, a 256x256 RGBA32 texture named "rock" at index 3
        /// gives "3: rock [(256, 256) RGBA32 numMips:…".
        /// </summary>
        public static List<string> GetLoadedObjects(UnityEngine.Object[] current)
        {
            var loadedObjects = new List<string>();
            SortByName sortByName = new SortByName();
            // Reorders the caller's array, so the tracker's array keeps this order afterwards.
            System.Array.Sort(current, sortByName);
            int index = 0;
            foreach (UnityEngine.Object currentObject in current)
            {
                string strName = string.Empty;
                
                if (currentObject != null)
                {
                    // The index grows only for non-null entries, so null entries get no number and
                    // don't shift the numbering.
                    strName += (index + ": ");
                    index++;

                    if (currentObject.name.Length > 0)
                    {
                        strName += currentObject.name;
                    }
                    else 
                    {
                        // Unnamed objects show as "-" so the line is never just an index.
                        strName += "-";
                    }
                    

                    if (currentObject is Mesh)
                    {
                        Mesh currentMesh = currentObject as Mesh;
                        strName += " " + AppendMeshInfo(currentMesh);
                    }
                    else if (currentObject is Texture2D)
                    {
                        Texture2D currentTexture = currentObject as Texture2D;
                        strName += " " + AppendTextureInfo(currentTexture);
                    }
                    else if (currentObject is Animation)
                    {
                        Animation currentAnimation = currentObject as Animation;
                        strName += " " + AppendAnimationInfo(currentAnimation);
                    }
                    else if (currentObject is AudioClip)
                    {
                        AudioClip currentAudioClip = currentObject as AudioClip;
                        strName += " " + AppendAudioClipInfo(currentAudioClip);
                    }
                    else if (currentObject is Component)
                    {
                        Component currentComponent = currentObject as Component;
                        strName += " " + AppendComponentInfo(currentComponent);
                    }
                    else if (!(currentObject is Material))
                    {
                        strName += " type: " + currentObject.GetType().ToString();
                    }
                }
                else
                {
                    strName += "null";
                }

                loadedObjects.Add(strName);
            }
            return loadedObjects;
        }

        /// <summary>
        /// Formats the audio clip's native size as reported by the profiler.
        /// </summary>
        public static string AppendAudioClipInfo(AudioClip audioClip)
        {
            string info = " Native (" + GetMb(Profiler.GetRuntimeMemorySize(audioClip)).ToString("N2") + " Mb)]";
            return info;
        }


        /// <summary>
        /// Describes a mesh as "[vert: V tri: T (channels) (estimate Mb)] Native (profiler Mb)]".
        /// Mesh data that isn't readable can't be inspected from scripts, so such meshes report
        /// only the profiler size.
        /// </summary>
        public static string AppendMeshInfo(Mesh mesh)
        {
            if (!mesh.isReadable)
            {
                string memory = " Native (" + GetMb(Profiler.GetRuntimeMemorySize(mesh)).ToString("N2") + " Mb)]";
                return "[!mesh.isReadable" + memory + "]";
            }

            // The triangle count is the index count divided by 3; for example, 300 indices give
            // 100 triangles.
            string info = "[vert: " + mesh.vertexCount + " tri: " + (mesh.triangles.Length/3);

            // Short codes for the vertex channels present: p position, n normal, uv, uv2, t
            // tangent, c color, bp bind poses, s skin weights.
            string verts = string.Empty;
            if (mesh.vertices != null && mesh.vertices.Length > 0) {verts += "p";}
            if (mesh.normals != null && mesh.normals.Length > 0) {verts += " n";}
            if (mesh.uv != null && mesh.uv.Length > 0) {verts += " uv";}
            if (mesh.uv2 != null && mesh.uv2.Length > 0) {verts += " uv2";}
            if (mesh.tangents != null && mesh.tangents.Length > 0) {verts += " t";}
            if (mesh.colors != null && mesh.colors.Length > 0) {verts += " c";}
            if (mesh.bindposes != null && mesh.bindposes.Length > 0) {verts += " bp";}
            if (mesh.boneWeights != null && mesh.boneWeights.Length > 0) {verts += " s";}

            info += " (" + verts + ")";

            int memoryBytes = ApproxMeshBytes(mesh);
            info += " (" + GetMb(memoryBytes).ToString("N2") + " Mb)]";

            memoryBytes = Profiler.GetRuntimeMemorySize(mesh);
            info += " Native (" + GetMb(memoryBytes).ToString("N2") + " Mb)]";

            return info;
        }

        /// <summary>
        /// Estimates mesh bytes as (bytes per vertex across the present channels) × vertexCount + 4
        /// × index count. For example, positions, normals and uv give 12+12+8 = 32 bytes per
        /// vertex, so 100 vertices with 300 indices come to 3200 + 1200 = 4400 bytes. Unreadable
        /// meshes fall back to the profiler size.
        /// </summary>
        public static int ApproxMeshBytes(Mesh mesh)
        {
            if (!mesh.isReadable)
            {
                return Profiler.GetRuntimeMemorySize(mesh);
            }

            int vertSize = 0;
            if (mesh.vertices != null && mesh.vertices.Length > 0) {vertSize += (4 * 3);} // Vector3
            if (mesh.normals != null && mesh.normals.Length > 0) {vertSize += (4 * 3);} // Vector3
            if (mesh.uv != null && mesh.uv.Length > 0) {vertSize += (4 * 2);} // Vector2
            if (mesh.uv2 != null && mesh.uv2.Length > 0) {vertSize += (4 * 2);} // Vector2
            if (mesh.tangents != null && mesh.tangents.Length > 0) {vertSize += (4 * 4);} // Vector4
            if (mesh.colors != null && mesh.colors.Length > 0) {vertSize += (4 * 1);} // Color32
            // Bind poses are counted per vertex here, as 64 bytes each, rather than once per bone.
            if (mesh.bindposes != null && mesh.bindposes.Length > 0) {vertSize += (4 * 4 * 4);} // Matrix4x4
            if (mesh.boneWeights != null && mesh.boneWeights.Length > 0) {vertSize += (4 * 4);} // BoneWeight

            int totalBytes = (vertSize * mesh.vertexCount + mesh.triangles.Length * 4);

            return totalBytes;
        }

        /// <summary>
        /// Describes a 2D texture by its dimensions rounded up to powers of two, its format and mip
        /// count, then the estimate and the profiler's native size.
        /// </summary>
        public static string AppendTextureInfo(Texture2D texture)
        {
            int approxWidth = RoundUpToNextPowerOfTwo(texture.width);
            int approxHeight = RoundUpToNextPowerOfTwo(texture.height);
            string info = "[(" + approxWidth + ", " + approxHeight + ") " + texture.format + " numMips:" + texture.mipmapCount;

            int memoryBytes = ApproxTextureBytes(texture);
            info += " (" + GetMb(memoryBytes).ToString("N2") + " Mb)]";

            memoryBytes = Profiler.GetRuntimeMemorySize(texture);
            info += " Native (" + GetMb(memoryBytes).ToString("N2") + " Mb)]";

            return info;
        }

        /// <summary>
        /// Estimates texture bytes from the bits per pixel and the pixel count of every mip level,
        /// starting from power-of-two-rounded dimensions. For example, a 100x60 texture with 3 mips
        /// becomes 128x64 + 64x32 + 32x16 = 10752 pixels. At 32 bits per pixel that is 43008 bytes.
        /// </summary>
        public static int ApproxTextureBytes(Texture2D texture)
        {
            int bitsPerPixel = GetBitsPerPixel(texture.format);

            // Lightmap Compression...
            for (int i = 0; i < LightmapSettings.lightmaps.Length; ++i)
            {
                if (texture == LightmapSettings.lightmaps[i].lightmapNear || texture == LightmapSettings.lightmaps[i].lightmapFar)
                {
                    bitsPerPixel = 4;
                }
            }

            int approxWidth = RoundUpToNextPowerOfTwo(texture.width);
            int approxHeight = RoundUpToNextPowerOfTwo(texture.height);
            int numPixels = 0;
            for (int i =0; i < texture.mipmapCount; ++i)
            {
                numPixels += approxWidth * approxHeight;
                // Each mip level halves both sides but never goes below 1, so a 4x1 texture with 3
                // mips counts 4 + 2 + 1 pixels.
                approxWidth = Mathf.Max(1, approxWidth >> 1);
                approxHeight = Mathf.Max(1, approxHeight >> 1);
            }

            // Multiplies before dividing, so formats under 8 bits per pixel keep their fractional
            // bytes until the final division.
            return numPixels * bitsPerPixel / 8;
        }

        /// <summary>
        /// Shows the number of clips on the `Animation` component, in brackets.
        /// </summary>
        public static string AppendAnimationInfo(Animation animation)
        {
            string info = "(" + animation.GetClipCount() + ")";
            return info;
        }

        /// <summary>
        /// Uses the component's `ToString`, which for Unity objects shows the GameObject name and
        /// the component type.
        /// </summary>
        public static string AppendComponentInfo(Component component)
        {
            string info = component.ToString();
            return info;
        }

        /// <summary>
        /// Returns the smallest power of two at or above x by spreading the highest set bit of x-1
        /// into every lower bit and adding one. For example, 100 → 99 → 127 → 128; 64 stays 64; 0
        /// gives 0.
        /// </summary>
        private static int RoundUpToNextPowerOfTwo(int x)
        {
            x--;
            x |= x >> 1;
            x |= x >> 2;
            x |= x >> 4;
            x |= x >> 8;
            x |= x >> 16;
            x++;

            return x;
        }

		/// <summary>
		/// Returns the name of each object in `current` that isn't in `initial`, one per line, in
		/// name order. It sorts `current` in place first. Each lookup is a linear search of the
		/// initial list, so the cost grows with the product of the two sizes.
		/// </summary>
		public static string GetLeakedObjects(UnityEngine.Object[] current, UnityEngine.Object[] initial)
		{
			string strLeaked = string.Empty;
            SortByName sortByName = new SortByName();
            System.Array.Sort(current, sortByName);
            List<UnityEngine.Object> listIntial = new List<Object>(initial);
			foreach (UnityEngine.Object currentObject in current)
			{
				// `List.Contains` compares through `Equals`, which for Unity objects matches the
				// same native object, so objects in both snapshots are skipped.
				if (!listIntial.Contains(currentObject))
				{
                    if (currentObject != null)
                    {
                        if (currentObject.name.Length > 0)
                        {
                            strLeaked += currentObject.name + "\n";
                        }
                        else
                        {
                            // Unnamed leaked objects appear as "-" and null entries as "null", so
                            // each one still takes a line.
                            strLeaked += "-\n";
                        }
                    }
                    else
                    {
                        strLeaked += "null\n";
                    }
				}
            }

            return strLeaked;
        }

        /// <summary>
        /// Maps a texture format to bits per pixel for `ApproxTextureBytes`. Formats not listed
        /// fall back to 32.
        /// </summary>
        public static int GetBitsPerPixel(TextureFormat format)
        {
            switch (format)
            {
                case TextureFormat.Alpha8: // Alpha-only texture format, 8 bit integer.
                    return 8;
                case TextureFormat.ARGB4444:  // A 16 bits/pixel texture format. Texture stores color with an alpha channel.
                    return 16;
                case TextureFormat.RGB24:   // A color texture format, 8 bits per channel.
                    return 24;
                case TextureFormat.RGBA32:  // Color with alpha texture format, 8 bits per channel.
                    return 32;
                case TextureFormat.ARGB32:  // Color with alpha texture format, 8 bits per channel.
                    return 32;
                case TextureFormat.RGB565:  //  A 16 bit color texture format.
                    return 16;
                case TextureFormat.DXT1:// Compressed color texture format.
                    return 4;
                case TextureFormat.DXT5:    // Compressed color with alpha channel texture format.
                    return 8;               
                case TextureFormat.PVRTC_RGB2:  //  PowerVR (iPhone) 2 bits/pixel compressed color texture format.
                case TextureFormat.PVRTC_RGBA2: //  PowerVR (iPhone) 2 bits/pixel compressed with alpha channel texture format.
                    return 2;
                case TextureFormat.PVRTC_RGB4:  //  PowerVR (iPhone) 4 bits/pixel compressed color texture format.
                case TextureFormat.PVRTC_RGBA4: //  PowerVR (iPhone) 4 bits/pixel compressed with alpha channel texture format.
                    return 4;
                case TextureFormat.ETC_RGB4:    //  ETC (GLES2.0) 4 bits/pixel compressed RGB texture format.
                case TextureFormat.ATC_RGB4:    //  ATC (ATITC) 4 bits/pixel compressed RGB texture format.
                    return 4;
                case TextureFormat.ATC_RGBA8:   //  ATC (ATITC) 8 bits/pixel compressed RGB texture format.
                    return 8;
                case TextureFormat.BGRA32:  //  Format returned by iPhone camera
                    return 32;
                default: return 32; // just return some default
            }
        }
    }

    /// <summary>
    /// Makes the overlay texture and the two snapshot holders before any other method on this
    /// component runs.
    /// </summary>
    private void Awake()
    {
        blankTexture = new Texture2D( 1, 1 );
        blankTexture.SetPixel( 0, 0, new Color( 0.0f, 0.0f, 0.0f, 0.75f ) );
        // `Apply` uploads the pixel set by `SetPixel`; without it the texture would not show the
        // color.
        blankTexture.Apply();

        initialResources = new LeakTracker();
        currentResources = new LeakTracker();
    }

    void Start()
    {

    }

    void Update()
    {
    }

    /// <summary>
    /// The first call records the baseline, and every later call replaces the current snapshot, so
    /// leaks are always measured against the first call. `DrawLeakButtons` needs at least two
    /// calls, because each snapshot's arrays stay null until its first call.
    /// </summary>
    public void TakeSnapshot()
    {
        if (snapshotCount == 0)
        {
            initialResources.TakeSnapshot();
        }
        else
        {
            currentResources.TakeSnapshot();
        }

        ++snapshotCount;
    }

    /// <summary>
    /// Takes a separate snapshot that only feeds the loaded-resources lists and leaves both leak
    /// snapshots unchanged.
    /// </summary>
    public void SnapshotLoadedResources()
    {
        var loadedResources = new LeakTracker();
        loadedResources.TakeSnapshot();
        loadedResults.Set(loadedResources);
    }

    /// <summary>
    /// Gives a style the shared yellow text at size 14.
    /// </summary>
    void SetupFont(GUIStyle guiStyle)
    {
        guiStyle.normal.textColor = Color.yellow;
        guiStyle.fontSize = 14;
    }

    /// <summary>
    /// Returns the size unchanged.
    /// </summary>
    int GetScale(int dim)
    {
        return dim;
    }

    /// <summary>
    /// Creates each GUI style once, by copying the matching style from `GUI.skin` and adjusting it.
    /// Because it reads `GUI.skin`, it has to run from GUI code, and the null checks keep later
    /// calls from rebuilding the styles. The buttons are drawn with `buttonStyle`, so this must run
    /// before `DrawLeakButtons` or `DrawLoadedButtons`.
    /// </summary>
    void SetupGUIStyles()
    {
        if (buttonStyle == null)
        {
            buttonStyle = new GUIStyle(GUI.skin.button);
            buttonStyle.fontStyle = FontStyle.Bold;
            SetupFont(buttonStyle);
        }

        if (scrollViewStyle == null)
        {
            scrollViewStyle = new GUIStyle(GUI.skin.scrollView);
            scrollViewStyle.normal.background = blankTexture;
        }

        if (vertScrollBarStyle == null)
        {
            vertScrollBarStyle = new GUIStyle(GUI.skin.verticalScrollbar);
            // Doubles the scrollbar's fixed width from the skin's value.
            vertScrollBarStyle.fixedWidth *= 2;
        }

        if (labelStyle == null)
        {
            labelStyle = new GUIStyle(GUI.skin.label);
            labelStyle.fontStyle = FontStyle.Bold;
            SetupFont(labelStyle);

            labelStyle.padding.top = 0;
            labelStyle.padding.bottom = 0;
        }

        if (toggleStyle == null)
        {
            toggleStyle = new GUIStyle(GUI.skin.toggle);
            toggleStyle.fontStyle = FontStyle.Bold;
            SetupFont(toggleStyle);
        }

        if (textAreaStyle == null)
        {
            textAreaStyle = new GUIStyle(GUI.skin.textArea);
            SetupFont(textAreaStyle);
        }
    }

   
    /// <summary>
    /// Draws one button per category labelled "current count (baseline count)". Pressing a button
    /// puts that category's new objects into `leakedObjects`. Both snapshots must have been taken
    /// first, or their arrays are null.
    /// </summary>
    void DrawLeakButtons()
    {
        if (GUILayout.Button("All: " + (currentResources.objects.Length) + " (" + initialResources.objects.Length + ")", buttonStyle))
        {
            leakedObjects = LeakTracker.GetLeakedObjects(currentResources.objects, initialResources.objects);
        }

        if (GUILayout.Button("Textures: " + (currentResources.textures.Length) + " (" + initialResources.textures.Length + ")", buttonStyle))
        {
            leakedObjects = LeakTracker.GetLeakedObjects(currentResources.textures, initialResources.textures);
        }

        if (GUILayout.Button("AudioClips: " + (currentResources.audioClips.Length) + " (" + initialResources.audioClips.Length + ")", buttonStyle))
        {
            leakedObjects = LeakTracker.GetLeakedObjects(currentResources.audioClips, initialResources.audioClips);
        }

        if (GUILayout.Button("Meshes: " + currentResources.meshes.Length + " (" + initialResources.meshes.Length + ")", buttonStyle))
        {
            leakedObjects = LeakTracker.GetLeakedObjects(currentResources.meshes, initialResources.meshes);
        }

        if (GUILayout.Button("Materials: " + (currentResources.materials.Length) + " (" + initialResources.materials.Length + ")", buttonStyle))
        {
            leakedObjects = LeakTracker.GetLeakedObjects(currentResources.materials, initialResources.materials);
        }

        if (GUILayout.Button("GameObjects: " + currentResources.gameObjects.Length + " (" + initialResources.gameObjects.Length + ")", buttonStyle))
        {
            leakedObjects = LeakTracker.GetLeakedObjects(currentResources.gameObjects, initialResources.gameObjects);
        }

        if (GUILayout.Button("Components: " + currentResources.components.Length + " (" + initialResources.components.Length + ")", buttonStyle))
        {
            leakedObjects = LeakTracker.GetLeakedObjects(currentResources.components, initialResources.components);
        }

        if (GUILayout.Button("Animations: " + (currentResources.animations.Length) + " (" + initialResources.animations.Length + ")", buttonStyle))
        {
            leakedObjects = LeakTracker.GetLeakedObjects(currentResources.animations, initialResources.animations);
        }
    }

    /// <summary>
    /// Draws one button per category with the object count, and puts that category's chunk list
    /// into `loadedObjects` when pressed. `SnapshotLoadedResources` must have run first, or the
    /// lists in `results` are null.
    /// </summary>
    void DrawLoadedButtons(Results results)
    {
        if (GUILayout.Button("All: " + results.objects.Count, buttonStyle))
        {
            loadedObjects = results.cattedObjects;
        }

        if (GUILayout.Button("Textures: " + results.textures.Count + " " + textureMemory, buttonStyle))
        {
            loadedObjects = results.cattedTextures;
        }

        if (GUILayout.Button("AudioClips: " + results.audioClips.Count + " " + audioClipsMemory, buttonStyle))
        {
            loadedObjects = results.cattedAudioClips;
        }

        if (GUILayout.Button("Meshes: " + results.meshes.Count + " " + meshMemory, buttonStyle))
        {
            loadedObjects = results.cattedMeshes;
        }

        if (GUILayout.Button("Materials: " + results.materials.Count + " " + materialMemory, buttonStyle))
        {
            loadedObjects = results.cattedMaterials;
        }

        if (GUILayout.Button("GameObjects: " + results.gameObjects.Count, buttonStyle))
        {
            loadedObjects = results.cattedGameObjects;
        }

        if (GUILayout.Button("Components: " + results.components.Count, buttonStyle))
        {
            loadedObjects = results.cattedComponents;
        }

        if (GUILayout.Button("Animations: " + results.animations.Count + " " + animationMemory, buttonStyle))
        {
            loadedObjects = results.cattedAnimations;
        }
    }

    public static void CheckDelegates(System.Delegate callback)
    {
        if (callback != null)
        {
            System.Delegate[] delegates = callback.GetInvocationList();
            foreach (System.Delegate d in delegates)
            {
            }
        }
    }

    /// <summary>
    /// Takes the delegate by reference so the removals change the caller's variable. Each
    /// invocation-list entry is subtracted in turn, so the caller's delegate ends up null. An empty
    /// delegate is left untouched.
    /// </summary>
    public static void RemoveDelegates(ref System.Action callback)
    {
        if (callback != null)
        {
            System.Delegate[] delegates = callback.GetInvocationList();
            // The invocation list is a copy taken before the loop, so removing entries from
            // `callback` does not disturb the loop.
            foreach (System.Delegate d in delegates)
            {
                callback -= d as System.Action;
            }
        }
    }


    /// <summary>
    /// Same as the plain `Action` version, for delegates with one argument.
    /// </summary>
    public static void RemoveDelegates<T>(ref System.Action<T> callback)
    {
        if (callback != null)
        {
            System.Delegate[] delegates = callback.GetInvocationList();
            foreach (System.Delegate d in delegates)
            {
                callback -= d as System.Action<T>;
            }
        }
    }

    /// <summary>
    /// Same as the plain `Action` version, for delegates with two arguments.
    /// </summary>
    public static void RemoveDelegates<T1, T2>(ref System.Action<T1, T2> callback)
    {
        if (callback != null)
        {
            System.Delegate[] delegates = callback.GetInvocationList();
            foreach (System.Delegate d in delegates)
            {
                callback -= d as System.Action<T1, T2>;
            }
        }
    }
}
