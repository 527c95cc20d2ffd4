/*
 * Supplies views of a BaseView type, optionally under a Transform, and closes them.
 */
using UiKit.Base;
using UnityEngine;

namespace UiKit.ViewController {
	public interface IViewProvider {
		T GetView<T>(Transform transform = null) where T : BaseView;
		void Close<T>(T view) where T : BaseView;
	}
}
