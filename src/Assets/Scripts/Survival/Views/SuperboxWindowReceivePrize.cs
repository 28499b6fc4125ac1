/*
 * Prize reel for the superbox. Cells are created one by one with CreateCell. RotateCells lines
 * them up 194 units apart and sets a travel distance that ends near a chosen cell. Update then
 * slides every cell left, slowing down, until the distance is used up, and calls the end callback.
 * EndRotate shows the won item in a separate cell.
 */
using System;
using System.Collections.Generic;
using Survival.Widgets.UI.Button;
using Survival.Views.UIView;
using ToJ;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Survival.Views
{
	public class SuperboxWindowReceivePrize : SlidingWindowPrefab, Acme.Gui.Interfaces.IPopUp
	{
		[SerializeField]
		private UISimpleButton _onTakeButton;

		[SerializeField]
		private SuperboxReceivePrizeCell _cellPrefab;

		[SerializeField]
		private Transform _placeForCells;

		[SerializeField]
		private SuperboxReceivePrizeCell _takeCell;

		[SerializeField]
		private Text _nameTakeItemText;

		[SerializeField]
		private ToJ.Mask _mask;

		/// <summary>
		/// Initial scroll speed. It is stored negated, so cells move toward smaller x.
		/// </summary>
		[SerializeField, Header("Настройки")]
		private float _startSpeed;

		/// <summary>
		/// Decay factor applied per second to the speed in the slowdown stages.
		/// </summary>
		[SerializeField]
		private float _speedDown1;

		[SerializeField]
		private float _speedDown2;

		/// <summary>
		/// Окошки для выича
		/// </summary>
		private List<SuperboxReceivePrizeCell> _cells;

		/// <summary>
		/// True while the reel moves; Update does nothing otherwise.
		/// </summary>
		private bool _isRotate;

		//Timer
		private float _startTime;

		private float _speed;
		//-Timer

		private float _distance;

		private float _beginDistance;

		private int _circleCount;

		private Action _onEnd;

		/// <summary>
		/// Cells are parented to _placeForCells and collected in order. That order sets each cell's
		/// reel position in RotateCells.
		/// </summary>
		public void CreateCell(string icon, int amount)
		{
			SuperboxReceivePrizeCell go = Instantiate(original: _cellPrefab,
			                                          parent: _placeForCells,
			                                          worldPositionStays: false);
			go.Set(icon, amount);
			go.transform.localPosition = Vector3.zero;
			if(_cells == null)
			{
				_cells = new List<SuperboxReceivePrizeCell>();
			}

			_cells.Add(go);
		}

		/// <summary>
		/// Destroys all created cells and hides the won-item cell. It is safe to call before any
		/// cell exists.
		/// </summary>
		public void ClearCells()
		{
			_takeCell.gameObject.SetActive(false);
			if(_cells == null)
			{
				return;
			}

			for(int i = 0;
			    i < _cells.Count;
			    i++)
			{
				Destroy(_cells[i]
					        .gameObject);
			}

			_cells.Clear();
		}

		public void ShowButton(bool show)
		{
			_onTakeButton.gameObject.SetActive(show);
		}

		public void Listen(Action onTake)
		{
			_onTakeButton.Listen(onTake);
		}

		public override void Unlisten()
		{
			_onTakeButton.Unlisten();
		}

		/// <summary>
		/// Needs at least one created cell. onEnd is called once, from Update, when the reel stops.
		/// </summary>
		public void RotateCells(string stopItem,
		                        int stopAmount,
		                        Action onEnd)
		{
			_onEnd = onEnd;
			for(int i = 0;
			    i < _cells.Count;
			    i++)
			{
				// This places cell k at x = (k - 6) * 194. With 10 cells, cell 9 sits at 582 and
				// cell 0 at -1164.
				_cells[_cells.Count - i - 1]
					.transform
					.localPosition = new Vector2(x: (_cells.Count - 7) * 194 - i * 194,
					                             y: 0);
			}

			int indexLast = FindNearlyLast(item: stopItem,
			                               amount: stopAmount);
			// Moving cell indexLast from (indexLast - 6) * 194 to x = 0 takes exactly that
			// distance. A random shift of up to 70 either way keeps the stop off centre. For cell
			// 20 that is 2716 ± 70.
			_distance = (indexLast - 6) * 194 + Random.Range(-70,
			                                                 70);
			_beginDistance = _distance;

			_speed = -_startSpeed;

			_isRotate = true;
		}

		/// <summary>
		/// Scans from the end and skips the last matching cell, so it returns the second-to-last
		/// cell with this icon and amount. With fewer than two matches it returns 0.
		/// </summary>
		private int FindNearlyLast(string item,
		                           int amount)
		{
			int count = 0;
			for(int i = _cells.Count - 1;
			    i >= 0;
			    i--)
			{
				if(_cells[i]
					   .GetIcon() == item &&
				   _cells[i]
					   .GetAmount() == amount)
				{
					if(count == 0)
					{
						count++;
						continue;
					}

					return i;
				}
			}

			return 0;
		}

		/// <summary>
		/// Each frame slows the speed in stages, moves all cells by the same step and subtracts
		/// that step from the remaining distance.
		/// </summary>
		private void Update()
		{
			if(!_isRotate)
			{
				return;
			}

			// First slowdown: under 3104 units left, decay applies only while the speed is above
			// 300 units per second.
			if(_distance < 3104 &&
			   _speed < -300)
			{
				_speed -= _speed * _speedDown1 * Time.deltaTime;
			}

			// Under 388 units left, decay applies every frame. It stacks on the first stage when
			// both match.
			if(_distance < 388)
			{
				_speed -= _speed * _speedDown1 * Time.deltaTime;
			}

			// The speed never drops below 15 units per second, so the reel always reaches its
			// stop.
			if(_speed > -15)
			{
				_speed = -15;
			}

			for(int i = 0;
			    i < _cells.Count;
			    i++)
			{
				_cells[i]
					.transform
					.localPosition = new Vector2(_cells[i]
						                             .transform.localPosition.x + _speed * Time.deltaTime,
					                             y: 0);
			}

			_distance -= Mathf.Abs(_speed * Time.deltaTime);

			// Overshoot by less than one frame's step is allowed. The reel stops wherever it is.
			if(_distance <= 0)
			{
				_isRotate = false;
				_onEnd();
			}
		}

		/// <summary>
		/// Index of the leftmost cell. On equal x the later index wins because of &lt;=.
		/// </summary>
		private int GetMinXCell()
		{
			float minX = _cells[0].transform.localPosition.x;
			int minXCellIndex = 0;
			for(int i = 1;
			    i < _cells.Count;
			    i++)
			{
				if(_cells[i]
					   .transform.localPosition.x <= minX)
				{
					minX = _cells[i]
						.transform.localPosition.x;
					minXCellIndex = i;
				}
			}

			return minXCellIndex;
		}

		public void EndRotate(string icon,
		                      int quantity,
		                      string name)
		{
			_takeCell.gameObject.SetActive(true);
			_takeCell.Set(icon,
			              quantity);
			_nameTakeItemText.text = name;
		}

		/// <summary>
		/// Toggles masking on the reel mask.
		/// </summary>
		public void MaskEnabled(bool state)
		{
			_mask.IsMaskingEnabled = state;
		}
	}
}
