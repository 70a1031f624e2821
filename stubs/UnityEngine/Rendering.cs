// Stand-in for the Unity engine's rendering types: Camera (linear screen mapping), Renderer, SpriteRenderer, Sprite, Material, ParticleSystem.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        // Screen centre maps to the camera position; half the screen height is orthographicSize world units.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = orthographicSize / (Screen.height / 2f);
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - Screen.width / 2f) * unit, c.y + (position.y - Screen.height / 2f) * unit, position.z);
        }

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 p = ScreenToWorldPoint(pos);
            return new Ray(new Vector3(p.x, p.y, transform.position.z), new Vector3(0f, 0f, 1f));
        }
    }

    public class Renderer : Component
    {
        public Material material { get; set; } = new Material();
        public string sortingLayerName { get; set; } = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public override string DescribeForConsole() { return sprite == null ? null : "sprite=" + sprite.name; }
    }

    // A blank placeholder for art that is not in the repository.
    public class Sprite : Object
    {
        public Rect rect { get; internal set; } = new Rect(0f, 0f, 100f, 100f);
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
    }

    public class ParticleSystem : Component { }

    public class TextAsset : Object
    {
        public string text { get; internal set; } = "";
    }
}
