/*
 * Lists the run states an AI node can report, including paused.
 */
namespace BattleFishAI {
	public enum NodeRunState {
		None = 0,
		Running = 1,
		Finish = 2,
		Pause = 3,
	}
}
