// Stand-in for Unity's rendering objects (Unity engine core): Renderer with MeshRenderer, SkinnedMeshRenderer
// and SpriteRenderer, Material, MaterialPropertyBlock, Mesh, MeshFilter, Sprite, Texture and Texture2D, and
// the probe settings of UnityEngine.Rendering. Nothing is drawn: they hold what the game sets (a mesh its
// vertices and triangles).
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine
{
	public partial class Renderer : Component
	{
		Material m_Material;
		Material m_SharedMaterial;
		MaterialPropertyBlock m_PropertyBlock;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		public bool receiveShadows { get; set; } = true;
		public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;
		public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;

		public Material sharedMaterial
		{
			get { return m_SharedMaterial; }
			set { m_SharedMaterial = value; m_Material = null; }
		}

		// This renderer's own copy of the shared material, made on first use as in Unity.
		public Material material
		{
			get
			{
				if (m_Material == null && m_SharedMaterial != null)
					m_SharedMaterial = m_Material = new Material(m_SharedMaterial);
				return m_Material;
			}
			set { m_SharedMaterial = m_Material = value; }
		}

		// The block's values are copied, so later changes to the block need another call.
		public void SetPropertyBlock(MaterialPropertyBlock properties)
		{
			m_PropertyBlock = properties == null ? null : new MaterialPropertyBlock(properties);
		}
	}

	public partial class MeshRenderer : Renderer
	{
	}

	public partial class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed partial class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public partial class Material : Object
	{
		public Material(Material source)
		{
			name = source.name;
			color = source.color;
		}

		public Color color { get; set; } = Color.white;
	}

	public sealed partial class MaterialPropertyBlock
	{
		internal readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

		public MaterialPropertyBlock()
		{
		}

		internal MaterialPropertyBlock(MaterialPropertyBlock source)
		{
			m_Colors = new Dictionary<string, Color>(source.m_Colors);
		}

		public void SetColor(string name, Color value) { m_Colors[name] = value; }
	}

	public sealed partial class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
	}

	public sealed partial class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public sealed partial class Sprite : Object
	{
	}

	public partial class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed partial class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}
}

namespace UnityEngine.Rendering
{
	public enum LightProbeUsage { Off = 0, BlendProbes = 1 }

	public enum ReflectionProbeUsage { Off = 0, BlendProbes = 1 }
}
