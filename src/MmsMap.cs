/*
 * Puts a texture on this renderer. It reuses the existing material and replaces its shader, or
 * builds a new material from the shader when there is none.
 */
using UnityEngine;

public class MmsMap : MonoBehaviour {
	public Shader shader;

	public void SetTexture(Texture  texture ){
		if (this.GetComponent<Renderer> ().material != null) {
			this.GetComponent<Renderer> ().material.shader = shader;
			this.GetComponent<Renderer> ().material.mainTexture = texture;
		} else {    //这里材质是没有的
			Material mat = new Material (shader);
			mat.mainTexture = texture;
			GetComponent<Renderer> ().material = mat;
		}
	}
}
