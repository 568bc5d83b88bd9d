using UnityEngine;

/// <summary>
/// Keeps this object's world rotation at zero even when its parent rotates.
/// </summary>
public class NoRotateChildObject : MonoBehaviour {

	//запоминаем нулевой rotate
	//и каждый кадр ставим его трансформу
	//таким образом получаем нулевой поворот
	private Quaternion startRotation;

	/// <summary>
	/// The transform is cached once in Start so Update does not fetch it every frame.
	/// </summary>
	private Transform cashTransform;

	//инициализация
	void Start()
	{
		//считаем нулевой поворот
		startRotation = Quaternion.Euler(0,0,0);

		//кэшируем transform
		cashTransform = transform;
	}

	//каждый кадр сбрасываем поворот
	void Update()
	{
		//ставим стартовыый rotate
		cashTransform.rotation = startRotation;
	}
}
