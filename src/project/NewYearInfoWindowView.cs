/*
 * A popup view that can show one page out of several. Showing it moves it to the front of its
 * siblings. SetInfo switches on the header, image and description at a single position and turns
 * off all the others.
 */
using System;
using Survival.Views.UIView;
using UnityEngine;

namespace DefaultNamespace.NewYear.InfoPop {
  public class NewYearInfoWindowView : UIPopupWindow1Button {
    [SerializeField] private GameObject[] _headers;
    [SerializeField] private GameObject[] _images;
    [SerializeField] private GameObject[] _decriptions;

    public override void Show(Action listen) {
      base.Show(listen);
      ToControl();
    }

    protected override void ToControl() {
      transform.SetAsLastSibling();
    }

    /// <summary>
    /// Pages are numbered from 1, so index 2 enables element 1 of each array. The loop runs over
    /// the headers' length, so the image and description arrays must be at least that long.
    /// </summary>
    public void SetInfo(int index) {
      for (var i = 0; i < _headers.Length; i++) {
        _headers[i].SetActive(i + 1 == index);
        _images[i].SetActive(i + 1 == index);
        _decriptions[i].SetActive(i + 1 == index);
      }
    }
  }
}
