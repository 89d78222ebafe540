/*
 * Applies a texture to this renderer through a material that is built once from the shader and
 * reused afterwards.
 */
using UnityEngine;

public class MapCube : MonoBehaviour {

	public Shader shader;

	private Material mat;

	public void SetTexture(Texture2D texture){
		if (mat == null)
			mat = new Material (shader);
		mat.mainTexture = texture;
		GetComponent<Renderer> ().material = mat;
	}
}
