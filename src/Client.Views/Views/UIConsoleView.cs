/*
 * Queues short "count x message" notices and animates them into a fixed column of slots, placing
 * at most one every 0.2 seconds. Show either merges a notice into a queued entry with the same
 * message or appends a new one, then restarts the single ShowElements coroutine. That coroutine
 * pairs the first queued entry with the first empty slot and a free pooled element, sends the
 * element from the start point to the slot, and dequeues the entry. Each shown element gets OnHide
 * as a callback, which clears freed slots and pulls later elements down toward slot 0, so the
 * column stays packed in _points order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Acme.Gui.Abstractions;
using Survival.Components;
using UnityEngine;

namespace Survival.Views
{
    public class UIConsoleView : AbstractPanel
    {
        //----------------------------------------------------------------
        private class Element
        {
            /// <summary>
            /// Queued notice; Count accumulates while the entry still waits, so two Show calls for
            /// "Wood" with 2 and 3 become one notice of 5.
            /// </summary>
            public string Icon;
            public string Background;
            public string Message;
            public int Count;
        }

        //----------------------------------------------------------------
        private class Point
        {
            /// <summary>
            /// Index is the slot's position in _points; Element is the pooled view parked there, or
            /// null while the slot is empty.
            /// </summary>
            public int Index;
            public Transform transform;
            public UIConsoleElementComponent Element;
        }

        //----------------------------------------------------------------
        [SerializeField] private Transform[] _points;
        /// <summary>
        /// Pool of reusable views; one is picked only when its IsFree is true.
        /// </summary>
        [SerializeField] private List<UIConsoleElementComponent> _elements;
        [SerializeField] private Transform _startPoint;

        //----------------------------------------------------------------
        private List<Element> _list = new List<Element>();
        private List<Point> _pointsList = new List<Point>();
        private Coroutine _routine;
        private string _lable;
        private string _red = "red";
        private string _white = "white";

        //----------------------------------------------------------------
        private void Awake()
        {
            var index = 0;
            // Slot order follows the inspector order of _points, which sets both the fill order
            // and the direction elements shift in OnHide.
            foreach (var point in _points)
            {
                _pointsList.Add(new Point
                {
                    Index = index,
                    transform = point,
                });

                index++;
            }
        }

        //----------------------------------------------------------------
        public void SetLable(string lable)
        {
            _lable = lable;
        }

        //----------------------------------------------------------------
        public void Show(string icon, string message, int count, string background)
        {
            // Show only appends a message that is not already queued, so at most one entry can
            // match here.
            var result = _list.SingleOrDefault(f => f.Message == message);
            if (result != null)
            {
                result.Count += count;
            }
            else
            {
                _list.Add(new Element
                {
                    Icon = icon,
                    Message = message,
                    Count = count,
                    Background = background,
                });
            }

            // Stopping the running routine first keeps just one coroutine draining _list.
            if (_routine != null)
                StopCoroutine(_routine);

            _routine = StartCoroutine(ShowElements());
        }

        //----------------------------------------------------------------
        private IEnumerator ShowElements()
        {
            while (_list.Count > 0)
            {
                // With no empty slot or no free view, nothing is dequeued and the same entry is
                // retried after the next 0.2 s wait.
                var point = GetFreePoint();
                if (point != null)
                {
                    var uiElement = _elements.Find(f => f.IsFree);
                    if (uiElement != null)
                    {
                        var item = _list[0];
                        // A count of 0 or more prints white and a negative one red; e.g. Count -2
                        // with Message "Wood" gives "<color=red>-2 x Wood</color>".
                        var color = item.Count >= 0 ? _white : _red;
                        var message = string.Format("<color={2}>{0} x {1}</color>", item.Count, item.Message, color);

                        uiElement.Show(_startPoint.position, item.Icon, message, item.Background, OnHide);
                        uiElement.Move(point.transform.position);
                        _list.RemoveAt(0);
                        point.Element = uiElement;
                    }
                }

                yield return new WaitForSeconds(0.2f);
            }

            // Clearing the handle once the queue is empty lets Show skip StopCoroutine for a
            // finished routine.
            _routine = null;
        }

        //----------------------------------------------------------------
        private void OnHide()
        {
            // index counts the free slots met so far and names the next slot to pull from; e.g.
            // with slot 0 free and slot 1 busy, slot 1's view moves to slot 0 and slot 1 is
            // emptied, then slot 1 is met as free and pulls from slot 2 in turn.
            var index = 0;
            foreach (var point in _pointsList)
            {
                if (point.Element == null || point.Element.IsFree)
                {
                    point.Element = null;

                    // --------------------
                    index += 1;

                    // Past the last slot there is nothing left to pull down.
                    if (index == _pointsList.Count)
                        return;

                    var freePoint = _pointsList[index];
                    if (freePoint.Element == null)
                        continue;

                    point.Element = freePoint.Element;
                    point.Element.Move(point.transform.position);
                    freePoint.Element = null;
                }
            }
        }

        //----------------------------------------------------------------
        private Point GetFreePoint()
        {
            // First empty slot in _points order, or null when every slot is taken.
            return _pointsList.Find(f => f.Element == null);
        }
    } // class
} // namespace
