using UnityEngine;

/// UILoader
/// 씬을 Application.LoadLevelAdditive로 불러와 현재 씬 위에 더한다.
/// 이렇게 로드된 씬은 다시 제거하기 전에는 계속 남아있을 수 있으며. 실제 로직을 실행할 수도 있다.

public class UILoader : MonoBehaviour {
    public string SceneName;

	/// <summary>
	/// Adds SceneName additively on Awake. It stays loaded until it is removed.
	/// </summary>
	void Awake()
    {
        Application.LoadLevelAdditive(SceneName);
    }
}
