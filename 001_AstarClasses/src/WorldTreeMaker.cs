/*
 * Builds a world tree by stacking randomly chosen piece prefabs, each placed at the previous
 * piece's tagPoint child, after adding one filler item per piece to a scroll list.
 */
using UnityEngine;

public class WorldTreeMaker : MonoBehaviour {

/***************** attributes **********************/
public GameObject WorldTreeBase;
public GameObject[] treePieces;

public int numOfPieces;

public UIScrollList scroll;
public GameObject fakeButton;

int lastPieceNum = 0;
/**************** attributes end *********************/
/**************** methods *****************************/
void Start()
{
	for(int i = 0; i < numOfPieces; i++)
	{
		GameObject lastCell = scroll.CreateItem(fakeButton).gameObject;
	}
	
	scroll.ScrollPosition = 1f;
	
	Transform tagPoint = GameobjectPlaceUtil.FindChildRecursively(WorldTreeBase.transform, "tagPoint");
	for(int i = 0; i < numOfPieces; i++)
	{
		// 정해진 랜덤값으로 조각을 만들기기 위함
		int pieceNum = Random.Range(1, treePieces.Length);
		// Adds a step of 1 to Length-1 to the last index and wraps, so no two adjacent pieces
		// share a prefab: with 4 prefabs, a last index of 3 and a step of 2 give 1.
		pieceNum = lastPieceNum + pieceNum;
		if(pieceNum >= treePieces.Length)
		{
			pieceNum -= treePieces.Length;
		}
		
		lastPieceNum = pieceNum;
		
		GameObject treePiece = (GameObject)Instantiate(treePieces[pieceNum]);
		treePiece.transform.position = tagPoint.transform.position;
		
		tagPoint = GameobjectPlaceUtil.FindChildRecursively(treePiece.transform, "tagPoint");
	}
}

/************** methods end ***************************/

}
