/*
 * Signature for animation event callbacks, given state name, event name and item.
 */
namespace BFAni {
	public delegate void AniEventCallback(string stateName, string name, AniEventItem item);
}
