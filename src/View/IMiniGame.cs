using Velterel.Model;

namespace Velterel.View
{
	/// <summary>
	/// A mini game as the screen and the outro command see it: started with its UI, difficulty
	/// and letter, and told when to show its outro.
	/// </summary>
	public interface IMiniGame
	{
		void StartGameWith(IMiniGameUI ui, float difficulty, string letter);

		void ShowOutro(int progress, bool hasBonus, string collectible, MiniGame bonusGame);
	}
}
