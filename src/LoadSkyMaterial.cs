/*
 * Applies the sky material for LevelLoader.currentTheme to this renderer at start and again on
 * Reset; other theme numbers leave the material unchanged.
 */
using UnityEngine;

public class LoadSkyMaterial : MonoBehaviour
{
    Material mat;
    
    void Start()
    {
        switch(LevelLoader.currentTheme)
        {
            case 0:
                mat = Resources.Load("Materials/Sky Tropic") as Material;
                renderer.material = mat;
                break;
            case 1:
                mat = Resources.Load("Materials/Sky Mystic") as Material;
                renderer.material = mat;
                break;
        }
    }

    void OnDestroy()
    {
        mat = null;
    }
	
    public void Reset()
    {
        Start();
    }
}
