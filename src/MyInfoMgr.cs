/*
 * Holds the signed-in player's account tokens, profile and currency in one shared object that is
 * created on first read. Most fields are plain get and set. Setting gold or diamond fires events
 * with the new amount. Setting a different refresh token also writes it to local storage, and
 * GetLocalRefreshToken reads it back from there on a later run.
 */
using UnityEngine;

public class MyInfoMgr
{
	private static MyInfoMgr s_instance;
    /// <summary>
    /// These assignments go through the gold and diamond setters, so the first read of instance
    /// already fires their update events with 0.
    /// </summary>
    public MyInfoMgr()
    {
        gold = 0;
        diamond = 0;
    }
	public static MyInfoMgr instance
	{
		get
		{
			// The object is built on the first read and then kept for the rest of the run.
			if (s_instance == null)
			{
				s_instance = new MyInfoMgr();
			}

			return s_instance;
		}
	}

	protected string m_payToken;
    public virtual string payToken
    {
        get { return m_payToken; }
        set { m_payToken = value; }
    }
    protected string m_openKey;
    public virtual string openKey
    {
        get { return m_openKey; }
        set { m_openKey = value; }
    }
    protected string m_pf;
    public virtual string pf
    {
        get { return m_pf; }
        set { m_pf = value; }
    }
    protected string m_pfKey;
    public virtual string pfKey
    {
        get { return m_pfKey; }
        set { m_pfKey = value; }
    }
    protected string m_uid;
    public virtual string uid
    {
        get { return m_uid; }
        set { m_uid = value; }
    }
    protected string m_openId;
    public virtual string openId
    {
        get { return m_openId; }
        set { m_openId = value; }
    }
    protected string m_accessToken;
    public virtual string accessToken
    {
        get { return m_accessToken; }
        set { m_accessToken = value; }
    }

    protected string m_refreshToken;
    public virtual string refreshToken
    {
        get { return m_refreshToken; }
        set
        {
            // The setter writes local storage only when the value changes, so setting the same
            // token again stores nothing.
            if (m_refreshToken != value)
            {
                m_refreshToken = value;

                SetLoacalRefreshToken();
            }
        }
    }
    protected string m_nickName;
    public virtual string nickName
    {
        get { return m_nickName; }
        set { m_nickName = value; }
    }
    protected int m_gender;
    public virtual int gender
    {
        get { return m_gender; }
        set { m_gender = value; }
    }
    protected string m_headUrl;
    public virtual string headUrl
    {
        get { return m_headUrl; }
        set { m_headUrl = value; }
    }
    protected int m_playerLevel;
    public virtual int playerLevel
    {
        get { return m_playerLevel; }
        set { m_playerLevel = value; }
    }
    protected int m_playerExp;
    public virtual int playerExp
    {
        get { return m_playerExp; }
        set { m_playerExp = value; }
    }
    protected long m_gold;
    public virtual long gold
    {
        get { return m_gold; }
        set
        {
            m_gold = value;

            EventDispatcher.instance.DispatchEvent("UPDATE_USER_GOLD", value);
            // The bar refresh event is shared with diamond and differs only by its first argument:
            // 12 here and 11 there. Both events carry the new amount.
            EventDispatcher.instance.DispatchEvent("ON_BUYBAR_MSG_REFRESH", 12, value);
        }
    }
    protected long m_diamond;
    public virtual long diamond
    {
        get { return m_diamond; }
        set
        {
            m_diamond = value;

            EventDispatcher.instance.DispatchEvent("UPDATE_USER_DIAMOND", value);
            EventDispatcher.instance.DispatchEvent("ON_BUYBAR_MSG_REFRESH", 11, value);
        }
    }
	/// <summary>
	/// 保存本地Token
	/// </summary>
	public void SetLoacalRefreshToken()
    {
        // The token is Base64-encoded three times over before it is stored, and
        // GetLocalRefreshToken must decode it the same three times to get it back.
        string rToken = m_refreshToken;
        for (int i = 0; i < 3; i++)
            rToken = CryptoUtil.EncodeBase64(rToken);

        GData.Set(GDataType.RefreshToken, rToken);
    }

    /// <summary>
    /// 获取本地Token
    /// </summary>
    public string GetLocalRefreshToken()
    {
        // An unset entry yields the empty default, which is returned at once without decoding.
        string tk = GData.Get(GDataType.RefreshToken, string.Empty);
        if (string.IsNullOrEmpty(tk))
            return string.Empty;

        for (int i = 0; i < 3; i++)
            tk = CryptoUtil.DecodeBase64(tk);

        return tk;
    }
}
