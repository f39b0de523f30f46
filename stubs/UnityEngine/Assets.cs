// Stand-in for UnityEngine's asset and render components: Texture, Material, Shader, Sprite, AudioClip, Renderers,
// ParticleSystem, Colliders and Camera (orthographic screen/world mapping). Nothing is drawn.
namespace UnityEngine {

public class Texture : Object {
    public virtual int width { get; set; }
    public virtual int height { get; set; }
    public TextureWrapMode wrapMode { get; set; }
}
public class Texture2D : Texture {
    public Texture2D() { }
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
}
public class Shader : Object { }
public class Sprite : Object { }
public class AudioClip : Object { }
public class Material : Object {
    public Shader shader { get; set; }
    public void SetColor(string propertyName, Color color) { }   // nothing is drawn
}

public class Renderer : Component {
    public bool enabled = true;
    public Material material = new Material();
    public string sortingLayerName = "Default";
}
public class MeshRenderer : Renderer { }
public class SpriteRenderer : Renderer {
    public Sprite sprite;
}
public class ParticleSystem : Component {
    public float startSize = 1f;
    public float duration = 1f;
}

public class Collider : Component {
    public bool enabled = true;
}
public class BoxCollider : Collider {
    public Vector3 center;
    public Vector3 size = Vector3.one;
}

public class Camera : Behaviour {
    public float orthographicSize = 5f;

    // The first enabled camera on an active object.
    public static Camera main {
        get {
            foreach (var go in Runtime.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components) if (c is Camera cam && cam.enabled) return cam;
            return null;
        }
    }
    float UnitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }
    /// <summary>
    /// Works only for a camera with no rotation and an orthographic view, whereas Unity also
    /// handles rotated and perspective cameras.
    /// </summary>
    public Vector3 ScreenToWorldPoint(Vector3 p) {
        var cam = transform.position;
        return new Vector3(cam.x + (p.x - Screen.width / 2f) * UnitsPerPixel, cam.y + (p.y - Screen.height / 2f) * UnitsPerPixel, cam.z + p.z);
    }
    public Vector3 WorldToScreenPoint(Vector3 p) {
        var cam = transform.position;
        return new Vector3((p.x - cam.x) / UnitsPerPixel + Screen.width / 2f, (p.y - cam.y) / UnitsPerPixel + Screen.height / 2f, p.z - cam.z);
    }
}

}
