// Stand-in for the 2D Toolkit sprite and text plugin: sprites keep colour, scale, sprite name; text meshes size their Renderer's bounds.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    [SerializeField] Color _color = Color.white;
    [SerializeField] Vector3 _scale = Vector3.one;
    [SerializeField] string _spriteName = "";

    public Color color { get { return _color; } set { _color = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; } }
    public string spriteName { get { return _spriteName; } }

    public bool SetSprite(string spriteName)
    {
        _spriteName = spriteName;
        return true;
    }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dClippedSprite : tk2dBaseSprite
{
    [SerializeField] Vector2 _clipTopRight = Vector2.one;
    public Vector2 clipTopRight { get { return _clipTopRight; } set { _clipTopRight = value; } }
}

public class tk2dTextMesh : MonoBehaviour
{
    // Size of one character at scale 1, in world units (screen pixels).
    public const float CharacterWidth = 40f, LineHeight = 64f;

    [SerializeField] string _text = "";
    [SerializeField] Color _color = Color.white;
    [SerializeField] Vector3 _scale = Vector3.one;

    public string text { get { return _text; } set { _text = value ?? ""; Commit(); } }
    public Color color { get { return _color; } set { _color = value; } }
    public Vector3 scale { get { return _scale; } set { _scale = value; Commit(); } }

    void Awake() { Commit(); }

    // Sizes the Renderer's bounds (if any) to the text: longest line x lines, times scale, centred on the object.
    public void Commit()
    {
        Renderer r = GetComponent<Renderer>();
        if (r == null) return;
        string[] lines = _text.Split('\n');
        int longest = 0;
        foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
        Vector3 s = transform.lossyScale;
        Vector3 size = new Vector3(Mathf.Abs(longest * CharacterWidth * _scale.x * s.x), Mathf.Abs(lines.Length * LineHeight * _scale.y * s.y), 0f);
        if (_text.Length == 0) size = Vector3.zero;
        r.bounds = new Bounds(transform.position, size);
    }
}
