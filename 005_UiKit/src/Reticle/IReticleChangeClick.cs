/*
 * Declares a single-method contract for objects that respond to a reticle click.
 */
namespace UiKit.Reticle {
	public interface IReticleChangeClick {
		void Click();
	}
}
