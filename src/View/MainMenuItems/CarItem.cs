/*
 * Drives one touchable main-menu car that idles back and forth along x and can be flung by
 * dragging it. Init must run first, because it adds the BoxCollider2D, records the start position
 * and sets the idle speed that Update relies on. Each frame, touch handling either drags the car
 * with the finger or, on release, turns drag length or pressure into a temporary speed boost and
 * plays the car's sound. Movement then advances the car and, once it is fully off screen, may
 * reverse it.
 */
using Velterel.Service;
using Velterel.Utils;
using UnityEngine;
using SoundType = Velterel.Service.SoundService.SoundType;

namespace Velterel.View.MainMenuItems
{
    /// <summary>
    /// Скрипт машинки настравивается на BoxCollider2D.
    /// Подкинуть машинке кинетическую энергию муніпуляцией перетаскивания и отпускания.
    /// Движение машинки организовано так, что он туда-сюда, слегка улетая за пределы экрана.
    /// </summary>
	public class CarItem : MonoBehaviour
	{
		/// <summary>
		/// How far, in local units, the car must travel past its start position before it may turn
		/// around.
		/// </summary>
		private float _maxPositionChange = 5.0f;

		//Машина едет "туда-сюда" об этой переменной
		private float _direction = -1;

		//начальное положение фигуры
		private Vector3 _startPosition;

		//колаиждер фигуры
		private BoxCollider2D _boxCollider2D;

		//скорость машинки по экрану
		private float _speed;

		//минимальная кинетическая энергия
		private float _minSpeed = 1.5f;

		//максимальная кинетическая энергия
		private float _maxSpeed = 16f;

		/// <summary>
		/// Time.time at the last release; the boosted speed falls back to _minSpeed once
		/// _maxSpeedTime seconds have passed after it.
		/// </summary>
		private float _maxSpeedStartTime;

		private float _maxSpeedTime = 4f;

		/// <summary>
		/// Clamp for the horizontal drag offset, and also the divisor that turns drag length into a
		/// 0 to 1 power.
		/// </summary>
		private float _maxDragVal = 3f;

		//триггер перетаскивания
		private bool _isDraging;

		/// <summary>
		/// Holds the clamped drag length from the latest move, while _maxDetectedPressure keeps the
		/// highest normalized pressure; both are reset when a drag starts.
		/// </summary>
		private float _maxDetectedDragPower;

		private float _maxDetectedPressure;

		// начальная позиция перетаскивания машинки
		private Vector3 _startDragValue;

		private Vector3 _startDragPosition;

		/// <summary>
		/// fingerId of the touch that grabbed this car, -1 until the first grab.
		/// </summary>
		private int _activeTouchIndex = -1;

		// имя машинки
		private string _carName;

		private int _soundSourceIndex;

		/// <summary>
		/// Инициализатор машинки, производящий внутренние настройки.
		/// </summary>
		/// <param name="size">Размер колайдера.</param>
		/// <param name="offset">Оффсет колайдера.</param>
		/// <param name="carName">Имя машинки.</param>
		public void Init(Vector2 size, Vector2 offset, string carName)
		{
			_carName = carName;

			_boxCollider2D = gameObject.AddComponent<BoxCollider2D>();
			_boxCollider2D.size = size;
			_boxCollider2D.offset = offset;
			// Random.Range with ints excludes the upper bound, so the sound source index is 3, 4
			// or 5.
			_soundSourceIndex = Random.Range(3, 6);
			_startPosition = transform.localPosition;
			_speed = _minSpeed;

			MoveShadowByZ();
		}

		private void Update()
		{
			CheckTouching();
			Move();

			// Reversal is considered only while the car's world x is more than one collider width
			// beyond either screen edge, so turns happen out of view.
			if (transform.position.x < -Constants.ViewValues.ViewWidthHalf - _boxCollider2D.size.x || transform.position.x > Constants.ViewValues.ViewWidthHalf + _boxCollider2D.size.x)
			{
				CheckDirection();
			}
		}

		private void CheckTouching()
		{
			if (Input.touchCount > 0)
			{
				for (var i = 0; i < Input.touchCount; i++)
				{
					Touch touch = Input.GetTouch(i);
					if (touch.phase == TouchPhase.Began)
					{
						// A touch that begins in the left, right or bottom twentieth of the screen
						// ends the whole loop, so later touches in the same frame are not checked
						// either.
						if (touch.position.x <= Screen.width / 20f ||
							touch.position.x >= 19f * Screen.width / 20f ||
							touch.position.y <= Screen.height / 20f
						)
						{
							return;
						}

						if (_boxCollider2D.OverlapPointWithBlocking(Camera.main.ScreenToWorldPoint(touch.position)))
						{
							_activeTouchIndex = touch.fingerId;
							SetCarDragging(true);
						}
					}
					if (touch.phase == TouchPhase.Moved && touch.fingerId == _activeTouchIndex)
					{
						// The car follows the finger only while the finger stays over the
						// collider; if the finger leaves it, the car holds still until release.
						if (_isDraging && _boxCollider2D.OverlapPoint(Camera.main.ScreenToWorldPoint(touch.position)))
						{
							DragCar(touch.position);
						}
					}
					if (touch.phase == TouchPhase.Ended && touch.fingerId == _activeTouchIndex)
					{
						if (_isDraging)
						{
							// The sound key is built from the car name given to Init.
							SoundService.PlaySound("sfx_mainmenu_car_" + _carName, SoundType.SFX, _soundSourceIndex);
							SetCarDragging(false);
						}
					}
				}
			}
		}

		private void Move()
		{
			if (_isDraging) return;

			// Moves in local space; _direction is -1 or 1, so its sign picks left or right.
			transform.localPosition += new Vector3(_direction * _speed * Time.deltaTime, 0);

			// Example: released at Time.time 10 with speed 8, the car runs at 8 until just after
			// 14, then drops back to 1.5.
			if (_speed > _minSpeed && Time.time > _maxSpeedStartTime + _maxSpeedTime)
			{
				_speed = _minSpeed;
			}
		}


		private void CheckDirection()
		{
			if (_isDraging) return;

			// A flip needs both conditions: the car is off screen (checked by Update) and at least
			// _maxPositionChange past its start on the side it is heading. A negative x scale
			// mirrors the car to face right.
			if (_direction < 0)
			{
				if (transform.localPosition.x <= _startPosition.x - _maxPositionChange)
				{
					_direction = 1;
					transform.localScale = new Vector3(-1, 1, 1);
				}
			}
			else
			{
				if (transform.localPosition.x >= _startPosition.x + _maxPositionChange)
				{
					_direction = -1;
					transform.localScale = Vector3.one;
				}
			}
		}

		//перетаскивание машинки, рассчет кинетической энергии
		private void DragCar(Vector2 touchPosition)
		{
			// Start touch point minus current touch point in world space, so moving the finger
			// right gives a negative x.
			Vector3 dragValue = _startDragValue - Camera.main.ScreenToWorldPoint(touchPosition);

			
			Vector3 carCurrentPosition = _startDragPosition;

			float detectedPositionChange = dragValue.x;
			// Together these branches clamp x to the range from -_maxDragVal to _maxDragVal: 4.2
			// becomes 3, -5 becomes -3, and 1.2 stays.
			if (Mathf.Abs(detectedPositionChange) > _maxDragVal && detectedPositionChange > _maxDragVal)
			{
				detectedPositionChange = _maxDragVal;
			}
			else if (Mathf.Abs(detectedPositionChange) > _maxDragVal && detectedPositionChange < _maxDragVal)
			{
				detectedPositionChange = -_maxDragVal;
			}


			_maxDetectedDragPower = Mathf.Abs(detectedPositionChange);
			if (Input.touchPressureSupported)
			{
				Touch touch = Input.GetTouch(0);
				// Pressure is read from touch 0 and divided by its maximum, and the highest ratio
				// seen during the drag is kept.
				_maxDetectedPressure = Mathf.Max(touch.pressure / touch.maximumPossiblePressure, _maxDetectedPressure);
			}

			// Subtracting the offset moves the car with the finger. Moving the finger 2 units
			// right gives an offset of -2, so the car sits 2 units right of where the drag began,
			// and never more than 3 units either way.
			float carNewPositionX = carCurrentPosition.x - detectedPositionChange;

			transform.localPosition = new Vector3(carNewPositionX, carCurrentPosition.y, carCurrentPosition.z);
		}

		private void SetCarDragging(bool isDragging)
		{
			_isDraging = isDragging;

			// Falls back to the first touch when no touch carries the stored fingerId. It is only
			// called from the touch loop, so at least one touch exists.
			Touch activeTouch = Input.GetTouch(0);
			for (var i = 0; i < Input.touchCount; i++)
			{
				if (Input.GetTouch(i).fingerId == _activeTouchIndex)
				{
					activeTouch = Input.GetTouch(i);
				}
			}
			Vector2 touchPosition = activeTouch.position;
			if (_isDraging)
			{
				_startDragValue = Camera.main.ScreenToWorldPoint(touchPosition);
				// Drag offsets are measured from this finger point and car position, so the car
				// does not jump when grabbed.
				_startDragPosition = transform.localPosition;
				_maxDetectedDragPower = 0f;
				_maxDetectedPressure = 0f;
			}
			else
			{
				float lastDetectedDirection = _maxDetectedDragPower / _maxDragVal;
				float direction = Mathf.Max(lastDetectedDirection, _maxDetectedPressure);
				// Release speed is 16 times the larger of drag power and pressure, with a floor of
				// 3.2. Example: a 1.5-unit drag with no pressure gives 0.5 and a speed of 8; a
				// 0.3-unit drag gives 1.6, which is raised to 3.2.
				_speed = Mathf.Max(_maxSpeed * 0.2f, _maxSpeed * direction);
				_maxSpeedStartTime = Time.time;
			}
		}

		private void MoveShadowByZ()
		{
			// для предотвращения наложения машинки к тени

			var meshesInAllChildren = GetComponentsInChildren<MeshFilter>();
			foreach (var mesh in meshesInAllChildren)
			{
				if (mesh.gameObject.name.Contains("shadow") || mesh.gameObject.name.Contains("ground"))
				{
					// Only children whose object name contains "shadow" or "ground" are moved;
					// their x and y are kept and their z is set to 20.
					mesh.transform.localPosition = new Vector3(mesh.transform.localPosition.x, mesh.transform.localPosition.y, 20);
				}
			}
		}
    }

}
