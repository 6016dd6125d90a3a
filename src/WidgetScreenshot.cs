/*
 * Copies the screen area a widget covers, as this camera rendered it, into a texture and hands it
 * to a callback. MakeScreenshotOf only stores the request and sets a flag. OnPostRender reads the
 * pixels after the camera draws, and the next LateUpdate delivers the texture and clears the ready
 * flag.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Camera))]
public class WidgetScreenshot : MonoBehaviour 
{
	/// <summary>
	/// Used to make a frame before return result.
	/// </summary>
	private bool _takeScreenshot;
    
	private bool _screenshotIsReady;
    
	private Camera _nguiCamera;
	private UIWidget _sourceWidget;
	private Texture2D _texture;
	private Action<Texture2D> _callbackAction;
	
	private void Awake()
	{
		_nguiCamera = GetComponent<Camera>();
	}
    
	private void LateUpdate()
	{
		if (_screenshotIsReady)
		{
			if (_callbackAction != null)
			{
				_callbackAction(_texture);
			}
			_texture = null;
			_screenshotIsReady = false;
		}
	}
    
	private void OnPostRender()
	{
		if (_takeScreenshot)
		{
			// Corners are taken at plus and minus half the widget size around its transform; a 200
			// by 100 widget gives (-100,-50) and (100,50) before transforming.
			Vector3 bottomCorner3d = _sourceWidget.transform.TransformPoint(new Vector3(-_sourceWidget.width * 0.5f, -_sourceWidget.height * 0.5f));
			Vector3 upCorner3d = _sourceWidget.transform.TransformPoint(new Vector3(_sourceWidget.width * 0.5f, _sourceWidget.height * 0.5f));
			
			Vector3 bottomCornerScreenPos = _nguiCamera.WorldToScreenPoint(bottomCorner3d);
			Vector3 upCornerScreenPos = _nguiCamera.WorldToScreenPoint(upCorner3d);
			
			int sizeX = (int)(Mathf.Abs(bottomCornerScreenPos.x - upCornerScreenPos.x));
			int sizeY = (int)(Mathf.Abs(bottomCornerScreenPos.y - upCornerScreenPos.y));

			_texture = new Texture2D(sizeX, sizeY);
			// ReadPixels copies from what has just been rendered, which is why the capture runs in
			// OnPostRender.
			_texture.ReadPixels(new Rect(bottomCornerScreenPos.x, bottomCornerScreenPos.y, sizeX, sizeY), 0, 0);
			_texture.Apply ();
            
			_takeScreenshot = false;
			_screenshotIsReady = true;
		}
	}
	
	public void MakeScreenshotOf(UIWidget nguiWidget, Action<Texture2D> callback)
	{
		_sourceWidget = nguiWidget;
		_callbackAction = callback;
		_takeScreenshot = true;
	}
}
