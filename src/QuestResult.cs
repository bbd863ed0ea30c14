using System;

/// <summary>
/// Serializable so Unity and .NET serializers can store or send it.
/// </summary>
[Serializable]
public class QuestResult
{
	public int nID;
	public int Complete;	// 보상 받지 않음(0), 보상 받음(1)
}
