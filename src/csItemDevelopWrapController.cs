/*
 * Wrap list that maps each recycled row, by its vertical position, to a pair of numbers passed to
 * the row's RefreshList.
 */
using UnityEngine;

public class csItemDevelopWrapController : UIWrapContent {

    public csMainGameController mMainControlelr;

	protected override void UpdateItem (Transform item, int index) {
		// index
		int _index = Mathf.RoundToInt(item.localPosition.y / this.itemSize);
		_index = Mathf.Abs(_index);

		int _unIndex       = _index + 1;
		int _resultAction  = _unIndex + 1;

		// Row 0 gives 1 and 2, and row 2 gives 5 and 6.
		if(_index != 0) {
			_unIndex       = _index * 2 + 1;
			_resultAction  = _unIndex + 1;
		}

        csItemDevlopList _itemList = item.gameObject.GetComponent<csItemDevlopList>();
        _itemList.mMainController = mMainControlelr;
		_itemList.RefreshList(_unIndex, _resultAction);
	}
}
