using UnityEngine;

public class MapCube : MonoBehaviour {

	public Shader shader;

	public void SetTexture(Texture2D texture){
		Material mat = new Material (shader);
		mat.mainTexture = texture;
		GetComponent<Renderer> ().material = mat;
	}
}
