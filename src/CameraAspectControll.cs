/*
 * At Awake, scales the main camera's projection width by the screen aspect over the reference
 * aspect; a 16:9 reference on a 4:3 screen gives 0.75.
 */
using UnityEngine;

public class CameraAspectControll : MonoBehaviour 
{
	public Vector2 CurrentResolutionVector2;

	private float baseAspect;
	void Awake()
	{
		baseAspect = CurrentResolutionVector2.x/ CurrentResolutionVector2.y;
		float currentAspect = 1f*Screen.width/Screen.height;

		Camera.main.projectionMatrix = Matrix4x4.Scale(new Vector3(currentAspect / baseAspect, 1, 1)) * Camera.main.projectionMatrix;
	}

}
