// Stand-in for the Unity engine: nothing is drawn. Sprites, textures, materials, renderers,
// particle systems and the Animator keep only the state the scripts read.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>A PNG of the blank (transparent) image.</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++) { raw.WriteByte(0); raw.Write(new byte[width * 4], 0, width * 4); }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BigEndian(ihdr, 0, width); BigEndian(ihdr, 4, height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[4];
            BigEndian(head, 0, data.Length);
            s.Write(head, 0, 4);
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body, 0, body.Length);
            BigEndian(head, 0, (int)Crc(body));
            s.Write(head, 0, 4);
        }

        static uint Crc(byte[] data)
        {
            uint c = 0xffffffff;
            foreach (var b in data)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xedb88320 ^ (c >> 1) : c >> 1;
            }
            return c ^ 0xffffffff;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        /// <summary>
        /// The pivot argument is dropped; Unity's Sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = Vector2.one;
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material material = new Material();
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// These three do nothing in this stub, while Unity's ParticleSystem emits, stops and
        /// clears particles.
        /// </summary>
        public void Play() { }
        public void Stop() { }
        public void Clear() { }
    }

    [Serializable]
    public class AnimatorState
    {
        public string name;
        public float length;
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    public class Animator : Behaviour
    {
        /// <summary>The states the scene gives this animator, with their clip lengths.</summary>
        public List<AnimatorState> states = new List<AnimatorState>();
        int current;

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char ch in name) h = (h ^ ch) * 16777619;
                return h;
            }
        }

        int IndexOf(int hash) { return states.FindIndex(s => StringToHash(s.name) == hash); }

        /// <summary>
        /// layerIndex is ignored and one flat list of states is searched, while Unity looks only in
        /// the given layer.
        /// </summary>
        public bool HasState(int layerIndex, int stateID) { return IndexOf(stateID) >= 0; }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0) { Play(StringToHash(stateName), layer, normalizedTime); }
        /// <summary>
        /// layer and normalizedTime are ignored; only the current state index changes, and no clip
        /// is played from a set point as in Unity.
        /// </summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = 0)
        {
            if (stateNameHash == 0) return;
            int i = IndexOf(stateNameHash);
            if (i < 0) { Debug.LogWarning("Animator.GotoState: State could not be found"); return; }
            current = i;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { length = states.Count > 0 ? states[current].length : 1f };
        }
    }
}
