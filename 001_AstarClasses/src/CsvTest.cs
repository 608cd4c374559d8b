/*
 * Logs each line of a text file under the application data folder, one line per frame.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class CsvTest : MonoBehaviour {
	
	public string filename;
	
	void Start() {
		StartCoroutine(Load(filename));
	}
	
	void Update() {
	}
	
	private IEnumerator Load(string fileName)
	{
		StreamReader sr = new StreamReader(
				Application.dataPath + "/" + fileName);

		string line = sr.ReadLine();

		while (line != null)
		{
			Debug.Log(line);
			line = sr.ReadLine();
			yield return 0;
		}
	}
}
