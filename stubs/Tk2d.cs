// Stand-in for 2D Toolkit (tk2d sprites), not 2D Toolkit: a small replacement written from the game's
// calls. A sprite remembers which sprite of its collection it shows; nothing is drawn, and the
// collections are empty holders the scene can point at.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public string spriteName = "";

	public void SetSprite(string name)
	{
		spriteName = name;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSpriteCollection : MonoBehaviour
{
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
}
