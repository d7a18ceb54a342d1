/*
 * A single-method Dispose contract, a separate type from System.IDisposable.
 */
namespace Delaunay.Utils {
	public interface IDisposable {
		void Dispose();
	}
}
