/*
 * Publishes the attached Light's reversed forward direction and its color as global shader values,
 * sending each one only when it changed since the last Update. CheckComponent runs on Awake and
 * after inspector edits. It caches the Light, enables a parameter only when its name is non-empty,
 * and resets the previous values.
 */
using UnityEngine;
 
[ExecuteInEditMode]
public class GlobalShaderLightParameter : MonoBehaviour {

	private Vector4 _currentDirection;
	private Vector4 _prevDirection;
	private Color _currentColor;
	private Color _prevColor;

	private Light _light;
	private bool _existLight;

	private bool _existLightVectorParameter;
	private bool _existLightColorParameter;

	public string _lightVectorParameterName = "_lightVector";
	public string _lightColorParameterName = "_lightColor";

	void Awake() {
		CheckComponent();
	}

	void Update() {

		if (!_existLight) return;

		// A w of 0 marks a direction rather than a point. The vector points from the scene toward
		// the light.
		_currentDirection.Set(-transform.forward.x, -transform.forward.y, -transform.forward.z, 0f);
		_currentDirection.Normalize();
		
		_currentColor = _light.color;

		if (_currentDirection != _prevDirection && _existLightVectorParameter) {
			Shader.SetGlobalVector(_lightVectorParameterName, _currentDirection);
		}

		if (_currentColor != _prevColor && _existLightColorParameter) {
			Shader.SetGlobalVector(_lightColorParameterName, _currentColor);
		}

		_prevDirection = _currentDirection;
		_prevColor = _currentColor;

	}
	
	
	void OnValidate () {
		CheckComponent();
	}

	void CheckComponent() {

		_light = GetComponent<Light>();
		_existLight = false;

		// Without a Light, Update returns at once and sends nothing.
		if (_light == null) return;

		_existLight = true;
		_existLightColorParameter = false;

		if (_lightColorParameterName != string.Empty) {
			_existLightColorParameter = true;
		}

		_existLightVectorParameter = false;

		if (_lightVectorParameterName != string.Empty) {
			_existLightVectorParameter = true;
		}

		_currentDirection = new Vector4(1f, 1f, 1f, 0f);
		// The previous values are set to differ from the current ones (w 1 against 0, black
		// against white). This makes the first Update send the direction, and the color too unless
		// the light is black.
		_prevDirection = new Vector4(1f, 1f, 1f, 1f);
		_currentColor = Color.white;
		_prevColor = Color.black;

	}

}
