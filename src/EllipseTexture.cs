using UnityEngine;
using System;
using System.Linq;

[RequireComponent(typeof(UITexture))]
public class EllipseTexture : MonoBehaviour
{
	private int _sizeX;
	private int _sizeY;
	private UITexture _uiTexture;
	private Texture2D _texture;
	private Color[] _generatedColors;
	private object _colorsLock = new object();
	
	/// <summary>
	/// Если false - текстура не генерилась еще.
	/// Когда приходит true, выставляется в false, а текстура применяется к UITexture.
	/// </summary>
	private bool _generatingStarted;
	
	/// <summary>
	/// Когда текстура сгенерилась, выставляется в true.
	/// </summary>
	private volatile bool _isTextureGenerated;
	
	void Awake()
	{
		_uiTexture = GetComponent<UITexture>();
	}
	
	/// <summary>
	/// Applies generated colors on the main thread, since Texture2D must be created there while
	/// generation runs on a worker.
	/// </summary>
	void Update()
	{
		if (_isTextureGenerated)
		{
			_uiTexture.mainTexture = null;
			_texture = null;
			// Drops the previous texture before allocating a new one to avoid accumulating
			// textures.
			Resources.UnloadUnusedAssets();
			
			_texture = new Texture2D(_sizeX, _sizeY, TextureFormat.ARGB32, false);
			_texture.SetPixels(_generatedColors);
			_texture.Apply();
			
			_uiTexture.width = _sizeX;
			_uiTexture.height = _sizeY;
			_uiTexture.mainTexture = _texture;
			
			_generatingStarted = false;
			_isTextureGenerated = false;
		}
	}
	
	public void DrawEllipse(int textureSizeX, int textureSizeY, EllipseData ellipseData)
	{
		// Only one generation at a time; requests made while one is running are ignored, not
		// queued.
		if (_generatingStarted)
		{
			return;
		}
		_generatingStarted = true;
		
		_sizeX = textureSizeX;
		_sizeY = textureSizeY;
		
		// A fresh array starts fully transparent, so overlapping ellipses add alpha from zero.
		_generatedColors = new Color[_sizeX * _sizeY];

		Utilities.ThreadingUtilities.Run(
		    () =>
		    {
				GenerateEllipseTextureColors(ellipseData);
		    },
		    () => 
		    {
				_isTextureGenerated = true;
			},
			ex =>
			{
				AppLog.LogException(ex, true);
			}
		);
	}
	
	public void DrawEllipses(int textureSizeX, int textureSizeY, EllipseData[] ellipseDatas)
	{
		if (_generatingStarted)
		{
			return;
		}
		_generatingStarted = true;
		
		_sizeX = textureSizeX;
		_sizeY = textureSizeY;
		
		_generatedColors = new Color[_sizeX * _sizeY];
		
		Utilities.ThreadingUtilities.Run(
		    () =>
		    {
				GenerateEllipsesTextureColors(ellipseDatas);
		    },
		    null,
			ex =>
			{
				AppLog.LogException(ex, true);
			}
		);
	}
	
	private void GenerateEllipseTextureColors(EllipseData ellipseData)
	{
		// Center offsets are relative to texture middle; e.g. size 200 with offset 10 gives pixel
		// 110.
		float posX = _sizeX / 2.0f + ellipseData.CenterPoint.x;
		float posY = _sizeY / 2.0f + ellipseData.CenterPoint.y;

		for (int y = 0; y < _sizeY; y++)
		{
			for (int x = 0; x < _sizeX; x++)
			{
				float checkPoint = CheckEllipsePoint(x, y, posX, posY, ellipseData.EllipseA, ellipseData.EllipseB, ellipseData.RotateAngle);
				
				if (checkPoint <= 1)
				{
					lock (_colorsLock)
					{
						// Read inside the lock, so overlapping ellipses drawn in parallel keep each
						// other's steps.
						var preColor = _generatedColors[y * _sizeX + x];
						// Each covering ellipse adds 0.1 alpha, so overlap shows darker blue; ten
						// overlaps reach full opacity.
						_generatedColors[y * _sizeX + x] = new Color(0, 0, 1, preColor.a + 0.1f);
					}
				}
			}
		}
	}
	
	private void GenerateEllipsesTextureColors(EllipseData[] ellipseDatas)
	{
		// One action per ellipse, run in parallel over the shared color array.
		var actionsArray = ellipseDatas.Select(eData => 
		                                 new Action (
		                                 () =>
		                                 {
											 GenerateEllipseTextureColors(eData);
										 })).ToArray();
		
		Utilities.ThreadingUtilities.WaitAll(actionsArray,
		     () => _isTextureGenerated = true,
				ex =>
				{
					AppLog.LogException(ex, true);
				}
		     );
	}
	
	/// <summary>
	/// Проверка на попадание точки в овал.
	/// </summary>
	/// <param name="x">Тестовая х</param>
	/// <param name="y">Тестовая у</param>
	/// <param name="h">Базовая х</param>
	/// <param name="k">Базовая у</param>
	/// <param name="ellipseA">Полуось х</param>
	/// <param name="ellipseB">Полуось у</param>
	/// <param name="angle">Угол поворота в градусах</param>
	/// <returns>0 - if (x,y) is the center of the ellipse, &lt; 1 if (x,y) is inside the ellipse, =1 if (x,y) is on the ellipse, &gt; 1 if (x,y) is outside the ellipse.</returns>
	private float CheckEllipsePoint(float x, float y, float h, float k, float ellipseA, float ellipseB, float angle)
	{
		float angleRad = Mathf.Deg2Rad * angle;
		// Rotates the offset into the ellipse frame and sums squared normalized coordinates; 1
		// means on the boundary.
		return Mathf.Pow(((x - h) * Mathf.Cos(angleRad) + (y - k) * Mathf.Sin(angleRad))/ellipseA, 2) + Mathf.Pow(((y - k) * Mathf.Cos(angleRad) - (x - h) * Mathf.Sin(angleRad))/ ellipseB , 2);
	}
	
	/// <summary>
	/// Рассчитывает полуось овала Y (EllipseB) по заданым параметрам.
	/// Используется чтобы определить положение удара относительно основной линии овала
	/// </summary>
	/// <returns>Полуось овала Y</returns>
	public static float CalcEllipseB(float x, float y, float h, float k, float angle, float ellipseA)
	{
		float angleRad = Mathf.Deg2Rad * angle;
		// Solves the ellipse equation for B given the point; inf or NaN when the point lies at or
		// beyond A along the major axis.
		float B = Mathf.Pow((y - k) * Mathf.Cos(angleRad) - (x - h) * Mathf.Sin(angleRad), 2);
		float A = 1 - Mathf.Pow(((x - h) * Mathf.Cos(angleRad) + (y - k) *  Mathf.Sin(angleRad))/ellipseA, 2);
		return Mathf.Sqrt(B / A);
	}
}
