/*
 * Controls the info popup for the festive event. Open stores a page number, and Show passes it to
 * the view. The page number therefore has to be set through Open before Show for the right page to
 * appear. Both callbacks handed to the view close the popup by firing the back signal.
 */
using Acme.Gui.Abstractions;
using Acme.Gui.Interfaces;
using Acme.Gui.Signals;

namespace DefaultNamespace.NewYear.InfoPop {
  public class NewYearInfoWindowManager : AbstractWindowManager, IPopUp, IOpen<int> {
    private readonly NewYearInfoWindowView _view;
    private readonly OnBack _onBack;

    /// <summary>
    /// The page number follows the view's 1-based numbering: 1 selects the first page, and 0 hides
    /// every page.
    /// </summary>
    private int _index;

    public NewYearInfoWindowManager(NewYearInfoWindowView view,
      OnBack onBack) : base(view) {
      _view = view;
      _onBack = onBack;
    }


    public override void Show() {
      base.Show();
      _view.SetInfo(_index);
    }


    public override void Listen() {
      _view.Listen(OnClose, OnClose);
    }

    private void OnClose() {
      _onBack.Fire();
    }

    public void Open(int value) {
      _index = value;
    }
  }
}
