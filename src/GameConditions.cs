/// <summary>
/// The type of GameManager.dataType; nothing reads it yet.
/// </summary>
public class GameConditions
{
}
