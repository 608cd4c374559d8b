/*
 * Drives the world tree screen. Once WorldInitializer completes, it stacks one tree piece per two
 * account titles. Each frame it then maps a scroll list's position to the lookat height. Only
 * pieces near the current height are shown with their titles; the rest are hidden. A second scroll
 * list eases back to its middle when no drag is active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldCamDragging : MonoBehaviour {

/***************** attributes *****************/
	public WorldInitializer worldInitializer;

	public GameObject DragCam;

	public GameObject lookatObject;

	public UIScrollList scrollList;
	public UIScrollList rotScrollList;

	public GameObject verticalBase;
	public GameObject horizontalBase;

	public float maxAngle = 60f;
	
	public float initHeight;
	public float maxHeight;
	float dragRatio = 0f;
	
	Vector2 lastPos = Vector2.zero;
	
	bool dragging = false;

	public GameObject WorldTreeBase;
	public GameObject[] treePieces;
	public GameObject topTreePiece;

	public int numOfPieces;

	public UIScrollList scroll;
	public GameObject fakeButton;

	int lastPieceNum = 0;

	List<TreePiece> pieceList;

	CommunityManager.account_title[] AccountTitleList;

	float lastHeight;
/************** attributes end *********************/
/***************** methods **************************/
	
	// Use this for initialization
	IEnumerator Start () {
		// Update stays off until setup finishes, because it needs pieceList and AccountTitleList.
		this.enabled = false;
		
		dragging = false;
		
		// 게임오브젝트 대기
		while(!worldInitializer.Complete) { yield return 0; }

		ObjectPool.instance.Init();

		AccountTitleList = CommunityManager.instance.AccountTitleList;
		// Two titles per piece, rounded up: 7 titles give 4 pieces.
		numOfPieces = (AccountTitleList.Length + 1) / 2;
		pieceList = new List<TreePiece>();

		dragRatio = maxHeight;
		
		// Filler items, one per frame, give the scroll list its length: 4 pieces create 4 items.
		for(int i = 0; i < numOfPieces / 2 + 2; i++)
		{
			yield return 0;
			scroll.CreateItem(fakeButton);
		}
		
		// 스크롤의 좌표의 지정
		scroll.ScrollPosition = 0f;
		
		Transform tagPoint = GameobjectPlaceUtil.FindChildRecursively(WorldTreeBase.transform, "dummy_top");
		Vector3 tagPosition = tagPoint.transform.position;
		Vector3 treePieceOffset = Vector3.up * 4f;
		float topPos = 0f;
		
		for(int i = 0; i < numOfPieces; i++)
		{
			int pieceNum = Random.Range(1, treePieces.Length);
			pieceNum = lastPieceNum + pieceNum;
			if(pieceNum >= treePieces.Length)
			{
				pieceNum -= treePieces.Length;
			}
			
			lastPieceNum = pieceNum;
			
			TreePiece tpiece = new TreePiece("Piece_1", tagPosition);
			pieceList.Add(tpiece);
			
			// Each piece sits 4 units above the previous one, starting at dummy_top; the top piece
			// goes one step above the last.
			tagPosition += treePieceOffset;
		}
		
		topPos = tagPosition.y;
		
		GameObject topPiece = (GameObject)Instantiate(topTreePiece);
		topPiece.transform.position = tagPosition;
		
		// With initHeight 2 and topPos 18, dragRatio is 16.
		dragRatio = topPos - initHeight;
		
		Debug.Log("-----------------------------------WorldCamDragging Started");
		this.enabled = true;
		
		ProgressPanelHandler.instance.CloseCurrentProgress();
		
		scrollList.ScrollPosition = 0f;
	}
		
	void Update() {
		// 포지션값 설정 부분
		float scrollPos = scrollList.ScrollPosition;
		// Inverted so that scroll 0 means the top: scroll 0.25 gives 0.75, which puts the lookat
		// at 2 + 0.75 × 16 = 14.
		scrollPos = 1f - scrollPos;

		if(lastHeight != scrollPos)
		{
			RefreshPieces(scrollPos);
		}

		lastHeight = scrollPos;
		
		Vector3 pos = lookatObject.transform.position;
		pos.y = initHeight + scrollPos * dragRatio;
		lookatObject.transform.position = pos;

		if(dragging == false)
		{
			rotScrollList.ScrollPosition = Mathf.Lerp(rotScrollList.ScrollPosition, 0.5f, Time.deltaTime * 2.0f);
		}
		
		// Maps 0 to 1 onto -maxAngle/2 to maxAngle/2: 0.75 with 60 gives 15.
		float angle = (rotScrollList.ScrollPosition) * maxAngle;
		angle -= maxAngle/2;
	}
	
		public bool OnDragStart(Vector2 pos)
	{
		dragging = true;
		
		lastPos = pos;
		
		return false;
	}
	
	public bool OnDragEnd(Vector2 pos)
	{
		dragging = false;
		
		return false;
	}
	
/*********************** custom method ******************************/

	public void RefreshPieces(float height)
	{
		// Shows pieces from three below to five above the centre: 10 pieces at height 0.5 show
		// indices 2 to 9.
		int center = (int)(height * pieceList.Count);
		RefreshPieces_(center - 3, center + 6);
	}

	public void RefreshPieces_(int bottom, int top)
	{
		bottom = Mathf.Max(bottom, 0);
		top = Mathf.Min(top, pieceList.Count);

		for(int i = 0; i < pieceList.Count; i++)
		{
			if(i >= bottom && i < top)
			{
				List<CommunityManager.account_title> titles = new List<CommunityManager.account_title>();
				// Titles are assigned from the top down, so the highest piece gets titles 0 and 1.
				// With 7 titles the bottom piece gets only title 6, because the loop stops at the
				// end of the array.
				int baseIndex = (pieceList.Count - i - 1) * 2;
				for(int j = 0; j < 2; j++)
				{
					if(baseIndex + j == AccountTitleList.Length)
					{
						break;
					}
					titles.Add(AccountTitleList[baseIndex + j]);
				}
				pieceList[i].Show(titles.ToArray());
			}
			else
			{
				pieceList[i].Hide();
			}
		}
	}
	
/************************ custom method end *****************************/
/************************ methods end ***********************************/
}
