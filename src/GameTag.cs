/// <summary>
/// Names the object tags as string constants, so code compares against one shared spelling.
/// </summary>
public class GameTag
{
    public const string Player = "Player";
    public const string Enemy = "Enemy";
    public const string Wall = "Wall";
    public const string Bullet = "Bullet";
    public const string Item = "Item";
    public const string EnemyItemBall = "EnemyItemBall";
}
