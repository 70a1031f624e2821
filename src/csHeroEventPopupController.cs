/*
 * Fills an event-hero popup from stored player values when it is enabled, then lets the player
 * open the hero book or close the popup. An "EventHeroKey" of "ALL" shows the hidden panel with
 * the event period; any other key shows that hero's icon, localized name, gem or honor price and
 * period. It also stores "EventHeroAllBuy" as "Y" or "N" to match the mode. Closing spawns the
 * check popup and destroys this one, and the book button closes it the same way.
 */
using UnityEngine;

public class csHeroEventPopupController : MonoBehaviour
{
	// 메인 컨트롤러.
	public csMainGameController mMainController 	= null;

	// 영웅정보.
	public UISprite 			mHeroSprite 		= null;
	public UILabel				mHeroName			= null;	
	public UILabel				mDayLabel			= null;
	public UILabel				mHiddenDayLabel		= null;
	
	// 명예.
	public GameObject			mHonorTypeObj		= null;
	// 보석.
	public GameObject			mGemTypeObj			= null;

	public UILabel				mHonorPriceLabel	= null;
	public UILabel				mGemPriceLabel		= null;

	// 일반.
	public GameObject 			mNormalObj			= null;
	// 히든.
	public GameObject 			mHiddenObj 			= null;
	/**
	 * [OnEnable 함수]
	 **/
	void OnEnable()
	{
		// Any value other than "ALL" is used as a hero key such as "Hero_67" in the lookups below.
		string a_szMainHero = csPlayerSecure.GetInstance().GetString("EventHeroKey");

		if( a_szMainHero == "ALL" )
		{
			mNormalObj.SetActive( false );
			mHiddenObj.SetActive( true );

			string a_szEventBegin 	= csPlayerSecure.GetInstance().GetString( "EventHeroBegin" );
			// The stored dates carry a "Date_" prefix, which is removed before display.
			a_szEventBegin			= a_szEventBegin.Replace( "Date_", string.Empty );
			
			string a_szEventEnd 	= csPlayerSecure.GetInstance().GetString( "EventHeroEnd" );
			a_szEventEnd			= a_szEventEnd.Replace( "Date_", string.Empty );

			// Only the second and third dash-separated parts of the end date are kept, so "A-B-C"
			// shows as "B-C". Fewer than three parts makes the indexing throw.
			string[] a_arrEndDate	= a_szEventEnd.Split( '-' );
			a_szEventEnd			= a_arrEndDate[1] + "-" + a_arrEndDate[2];
			
			mHiddenDayLabel.text 	= "(" + a_szEventBegin + " ~ " + a_szEventEnd + ")";

			csPlayerSecure.GetInstance().SetString("EventHeroAllBuy","Y");
		}
		else
		{
			mNormalObj.SetActive( true );
			mHiddenObj.SetActive( false );

			// 모든영웅 구매가 아니다.
			csPlayerSecure.GetInstance().SetString("EventHeroAllBuy","N");

			// 영웅정보.
			string a_szImageKey		= "Icon_Chara_0" +  a_szMainHero.Replace( "Hero_", string.Empty )
				;
			// The sprite name is built from the number in the key, so "Hero_5" gives
			// "Icon_Chara_05".
			mHeroSprite.spriteName	= a_szImageKey;

			string a_szLanguage		= csPlayerSecure.GetInstance().GetString("CURRENT_PLAYER_LANGUAGE");
			
			// With no language stored, "kr" is used, so the name is read from the "Name_kr"
			// column.
			if( a_szLanguage == string.Empty )
				a_szLanguage = "kr";
			
			mHeroName.text 			= csPlayerInfoManager.GetInstance().GetXmlData("Hero", a_szMainHero, "Name_" + a_szLanguage);
			
			// 재화 구매.
			if( a_szMainHero == "Hero_67" )
			{
				// Hero_67 is priced in gems and every other hero in honor, and only the matching
				// price object is active.
				mHonorTypeObj.SetActive( false );
				mGemTypeObj.SetActive( true );
				
				// 가격.
				mGemPriceLabel.text 	= csPlayerInfoManager.GetInstance().GetXmlData("Hero", a_szMainHero, "BuyPrice");
			}
			else
			{
				mHonorTypeObj.SetActive( true );
				mGemTypeObj.SetActive( false );
				
				// 가격.
				mHonorPriceLabel.text 	= csPlayerInfoManager.GetInstance().GetXmlData("Hero", a_szMainHero, "BuyPrice");
			}


			// 이벤트기간.
			string a_szEventBegin 	= csPlayerSecure.GetInstance().GetString( "EventHeroBegin" );
			a_szEventBegin			= a_szEventBegin.Replace( "Date_", string.Empty );
			
			string a_szEventEnd 	= csPlayerSecure.GetInstance().GetString( "EventHeroEnd" );
			a_szEventEnd			= a_szEventEnd.Replace( "Date_", string.Empty );
			
			string[] a_arrEndDate	= a_szEventEnd.Split( '-' );
			a_szEventEnd			= a_arrEndDate[1] + "-" + a_arrEndDate[2];
			
			mDayLabel.text 			= "(" + a_szEventBegin + " ~ " + a_szEventEnd + ")";
		}
		
	}

	/**
	 * [영웅도감 버튼 눌림]
	 **/
	public void ButtonActionBookInfo()
	{
		mMainController.mPopupState = true;

		GameObject _HeroBook    = csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/HeroBookPanel", string.Empty);
		_HeroBook.transform.parent 			= mMainController.mAnchor_Center;
		// Scale is reset to one after parenting so the panel keeps its prefab size under the
		// anchor.
		_HeroBook.transform.localScale		= new Vector3(1.0f,1.0f,1.0f);
		
		csHeroInfoBookController HeroInfo		= _HeroBook.GetComponent<csHeroInfoBookController>();
		// Registering the book as popup base hands its lifetime to the popup controller.
		mMainController.mPopupController.mPopupBase_1	= HeroInfo;
		HeroInfo.mMainController = mMainController;
		
		string a_szHeroKey = csPlayerSecure.GetInstance().GetString("EventHeroKey");
		
		// 영웅정보.
		HeroInfo.ShowMaxHeroBookInfo( a_szHeroKey, string.Empty );

		// 창닫기
		ButtonActionClose();		// 창닫기.
	}

	/**
	 * [닫기 버튼 눌림]
	 **/
	public void ButtonActionClose()
	{
		// The popup state stays true because the check popup takes this popup's place.
		mMainController.mPopupState = true;

		GameObject loginCheckPopup			= csGameObjectManager.GetInstance().GetGameObjectFromPrefabString("ui/CheckPopupPanel", string.Empty);
		loginCheckPopup.transform.parent	= mMainController.mAnchor_Center;
		loginCheckPopup.transform.position	= Vector3.zero;
		loginCheckPopup.transform.localScale= new Vector3(1.0f,1.0f,1.0f);

		csLoginCheckController loginController			= loginCheckPopup.GetComponent<csLoginCheckController>();
		loginController.mMainController = mMainController;

		// Destroy runs after the check popup exists, so the book path also ends here.
		Destroy( gameObject );
	}
}
