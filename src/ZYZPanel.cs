/*
 * Builds a two-camp scoreboard from one server string. Fields are split on '_' and '#': the text
 * before the first '#' holds the player count, the two camp values and a total, and each later '#'
 * entry is "name_point", alternating camp 1 and camp 2. The player's camp comes from the first
 * ghost with mType 999. Entries are sorted by points and laid out as ranked rows under the
 * own-camp or enemy parent, and scrolling is turned on when there are more than five players per
 * camp.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class ZYZ : MonoBehaviour
{
	/// <summary>
	/// Row spacing in both lists and the step for the pointer offset: 2 players put the pointer at
	/// y = -26 - 64 = -90.
	/// </summary>
	private const int Height = 32; //item的高度
	
	[SerializeField]
	public GameObject mPoint; //指针对象
	[SerializeField]
	public GameObject ParamPref;	//自己阵营积分报表Item预制
	
	[SerializeField]
	public UIPanel mCampPanel;		//自己阵营的Panel
	[SerializeField]
	public UIPanel oCampPanel;		//敌对阵营的Panel
	
	[SerializeField]
	public UIScrollBar mCampScroll;		//自己阵营滚动条
	[SerializeField]
	public UIScrollBar oCampScroll;		//敌对阵营滚动条
	
	[SerializeField]
	public Transform mCampTran;	//自己阵营的父集
	[SerializeField]
	public Transform oCampTran;	//敌对阵营的父集
	
	[SerializeField]
	public UILabel mCampNum;	//自己阵营总人数
	[SerializeField]
	public UILabel oCampNum;	//敌对阵营总人数
	
	//顶部和指针中间阵营的文本组件
	public List<UILabel> mCampLabels = new List<UILabel>();
	public List<UILabel> oCampLabels = new List<UILabel>();
	
	/// <summary>
	/// 设定数据
	/// </summary>
    public void setData(string msg)
    {
		ClearAllLabels();
		
        SetCampDate( msg );
    }
	
	/// <summary>
	/// 设定阵营的数据
	/// </summary>
	/// <param name='msg'>从服务器传回的博弈指针和各参与者的积分报表</param>
	private void SetCampDate( string msg )
	{
		//1.设定阵营的标识 1神族 2魔族
		int camp = 0;
		
		// Enumerates the ghosts while holding a lock on that same collection, which blocks other
		// code that locks it.
		lock (Global.mInterClient.mMap.mGhosts) {
			foreach (InterMsg.InterGhost anCharacter in Global.mInterClient.mMap.mGhosts.Values) {
				if (anCharacter.mType == 999) {
					camp = anCharacter.mTeamID;
					// Field [2] always sits beside 神族 and field [1] beside 魔族. If no ghost has
					// mType 999, camp stays 0, the header labels remain empty, and every row goes
					// to the enemy list.
					switch ( camp ) {
					case 1: 
						mCampLabels[0].text = "神族";
						mCampLabels[1].text = msg.Split('_')[2];
						
						oCampLabels[0].text = "魔族";
						oCampLabels[1].text = msg.Split('_')[1];
						break;
					case 2: 
						mCampLabels[0].text = "魔族";
						mCampLabels[1].text = msg.Split('_')[1];
							
						oCampLabels[0].text = "神族";
						oCampLabels[1].text = msg.Split('_')[2];
						break;
					}
				
					break;
				}
			}
		}
		
		//1.以’_‘符对传过来的字条串进行拆分．
		//2.拆分后的字符串数组[0]是参与人总数，从[1]开始为各参与者的积分报表数据
		//3.数组的偶数部分是神族(1)的人的积分，奇数部分是魔族(2)的人的积分
		//4.子阵营强势的是：神是1　魔是2
		int playerCount = 0;
		// A count that does not parse becomes 0, so no rows are built.
		int.TryParse(msg.Split('_')[0], out playerCount);
		mCampNum.text = oCampNum.text = msg.Split('_')[0];
		
		//根据总人数设定指针的位置(滚动条的初始位置)
		mPoint.transform.localPosition = new Vector3(0, -26 - playerCount*Height, 0);
		
		//设定自己阵营和敌对阵营的总积分
		mCampLabels[2].text = msg.Split('#')[0].Split('_')[3];
		
		//滚动移除原来的两个阵营的积分报表
		ClearAllParam();
		//2-1.为每一个参与者生成一个ParamReport实例，用以阵营和名次的分类([name_point])
		List<mParam> Params = new List<mParam>();
		// Example: "2_X_Y_Z#a_10#b_5#c_7#d_0" gives a and c in camp 1 and b and d in camp 2.
		// Sorted, that is a 10, c 7, b 5, d 0. With camp 1, a and c rank 1 and 2 on the own side,
		// and b and d rank 1 and 2 on the enemy side, where d shows no record. Fewer than 2×count
		// entries throws IndexOutOfRangeException.
		for ( int i = 0; i < playerCount *2; i++ )
		{
			mParam param = new mParam();
			if ( i % 2 == 0 )
			{
				param.Camp = 1;
			}
			else
			{
				param.Camp = 2;
			}
			param.Name = msg.Split('#')[i+1].Split('_')[0];
			int.TryParse( msg.Split('#')[i+1].Split('_')[1], out param.Point);
			Params.Add(param);
		}
		
		//一个冒泡排序：按积分从高到低排序
		for(int i = 0; i < Params.Count - 1; i++)
		{
			for(int j = 0; j < Params.Count - 1 -i; j++)
			{
				// The strict comparison never swaps equal scores, so ties keep their order from
				// the message.
				if(Params[j].Point < Params[j+1].Point)
				{
					mParam temp = Params[j];
					Params[j] = Params[j+1];
					Params[j+1] = temp;
				}
			}
		}
		
		//2-2.遍历排好序之后的参与者列表，实例化ParamItem,进行排名显示
		
		bool dragScroll;
		if ( playerCount > 5 )
		{
			dragScroll = true;
		}else
		{
			dragScroll = false;
		}
		
		int mRank = 1; //自己阵营排名
		int oRank = 1; //敌对阵营排名
		
		for ( int i = 0; i < Params.Count; i++ )
		{
			GameObject anParam = Object.Instantiate( ParamPref ) as GameObject;
			ZYZParam zyzparam = anParam.GetComponent<ZYZParam>();
			// Ranks count separately for each side, and each row sits Height lower than the one
			// before it.
			if ( Params[i].Camp == camp )	//1.自己阵营的参与者
			{
				anParam.transform.parent = mCampTran;
				anParam.transform.localScale = Vector3.one;
				anParam.transform.localPosition = new Vector3( 0, -(mRank-1)*Height, 0 );
				zyzparam.SetParam( true, mRank, Params[i].Name, Params[i].Point, dragScroll);
				mRank ++;
			} else
			{				//2.敌对阵营的参与者
				anParam.transform.parent = oCampTran;
				anParam.transform.localScale = Vector3.one;
				anParam.transform.localPosition = new Vector3( 0, -(oRank-1)*Height, 0 );
				zyzparam.SetParam( false, oRank, Params[i].Name, Params[i].Point, dragScroll);
				oRank ++;
			}
		}
		
		//2-3.#设定ScrollPanel的滑动性
		SetDragScroll( dragScroll );
	}
	/// <summary>
	/// 清除所有文本
	/// </summary>
	private void ClearAllLabels()
	{
		foreach ( UILabel anLabel in mCampLabels )
		{
			anLabel.text = string.Empty;
		}
		foreach ( UILabel anLabel in oCampLabels )
		{
			anLabel.text = string.Empty;
		}
	}
	
	/// <summary>
	/// Clears all param.
	/// </summary>
	private void ClearAllParam()
	{
		foreach ( Transform param in mCampTran )
		{
			// Destroy only takes effect at the end of the frame, so the old rows still exist while
			// the new ones are added.
			Destroy(param.gameObject);
		}
		foreach ( Transform param in oCampTran )
		{
			Destroy(param.gameObject);
		}
	}
	
	private void SetDragScroll( bool drag )
	{
		// Both lists restart at the top whether or not scrolling is on.
		mCampScroll.value = oCampScroll.value = 0;
		Vector3 originPos = new Vector3( 0, -26, 0 );
		mCampTran.localPosition = originPos;
		oCampTran.localPosition = originPos;
		//滚动条是否显示 -- 不显示时，Panel可拖放属性关闭
		if ( drag )
		{
			// Clip regions are 246 by 155, centred at x +123 for the own panel and -123 for the
			// enemy one.
			mCampPanel.clipping = UIDrawCall.Clipping.SoftClip;
			mCampPanel.clipOffset = oCampPanel.clipOffset = Vector2.zero;
			mCampPanel.baseClipRegion = new Vector4( 123, -77.5f, 246, 155 );
			oCampPanel.baseClipRegion = new Vector4( -123, -77.5f, 246, 155 );
		}else
		{
			mCampPanel.clipping = UIDrawCall.Clipping.None;
		}
		mCampScroll.gameObject.SetActive( drag );
		oCampScroll.gameObject.SetActive( drag );
	}
}

/// <summary>
/// 用于排序的参数
/// </summary>
public class mParam
{
	public int Camp;
	public string Name;
	public int Point;
}
/////////////////////////////////////////////////////////////////////////////////

/// <summary>
/// 用于下排列表生成的单个对象[排名+名称+积分]
/// </summary>
public class ZYZParam : MonoBehaviour 
{
	[SerializeField]
	public UITexture BG;
	[SerializeField]
	public UILabel Name;
	[SerializeField]
	public UILabel Point;
	
	/// <summary>
	/// Sets the param.
	/// </summary>
	/// <param name='samecamp'>是否自己阵营</param>
	/// <param name='index'>ID</param>
	/// <param name='name'>名字</param>
	/// <param name='point'>积分</param>
	/// <param name='click'>是否可拖动</param>
	public void SetParam( bool samecamp, int index, string name, int point, bool click )
	{
		//是否可拖动
		BG.GetComponent<Collider>().enabled = click;
		
		// Enemy rows anchor at the top right with yellow points and own rows at the top left with
		// green points; the collider centre and label x positions are mirror images.
		switch ( samecamp )
		{
		case  false:
			Point.color = new Color(1f, 0.9490196f, 0.1647059f);
			BG.pivot = UIWidget.Pivot.TopRight;
			//进度条中心位置
			BG.GetComponent<BoxCollider>().center = new Vector3( -123, -15, 0);
			Name.transform.localPosition = new Vector3(-240, -16, 0);
			Point.transform.localPosition = new Vector3(-66, -16, 0);
		    break ;
		case true:
			Point.color = new Color(0.1098039f, 0.8156863f, 0.1098039f);
			BG.pivot = UIWidget.Pivot.TopLeft;
			BG.GetComponent<BoxCollider>().center = new Vector3(123, -15, 0);
			Name.transform.localPosition = new Vector3(6, -16, 0);
			Point.transform.localPosition = new Vector3(180, -16, 0);
		    break ;
		}
		
		BG.transform.localPosition = Vector3.zero;
		// A zero or negative score, or an empty name, shows as the rank followed by 暂无记录 with no
		// points.
		if ( point <= 0 ||  string.IsNullOrEmpty(name))
		{
			Name.text = index + ".暂无记录";
		    Point.text = string.Empty;
		}else
		{
			//名字分割
			Name.text = index + "." + GetShortName(name);
			Point.text = point.ToString();
		}	
	}
	
	/// <summary>
	/// Gets the short name.
	/// </summary>
	/// <returns>The short name.</returns>
	/// <param name='name'>Name.</param>
	private string GetShortName( string name )
	{
		//截取前三个汉字(带服务器标识)
		Regex regex = new Regex(@"【(.*?)区】");//正则表达式
		//取得匹配项
		Match m = regex.Match(name);
		
		// A name without a 【…区】 tag is returned whole and untruncated.
		if ( m == null || m.Value == string.Empty)
			return name;
		
		// Replace removes every copy of the tag. The rest is cut to 3 characters plus "...", and
		// the tag is put back in front: "【12区】abcdef" becomes "【12区】abc...".
		string shortName = name.Replace( m.Value, string.Empty );
		if ( shortName.Length > 3 ) 
		{
			shortName = shortName.Substring( 0, 3 ) + "...";
		}
		return m.Value + shortName;
	}
}
