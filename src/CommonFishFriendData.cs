/// <summary>
/// Groups two plain data holders for friend lists. FishFriendData is one player's profile with a
/// location attached, and FishFriendRequest is one pending request with an expiry value. Both take
/// every field through the constructor and expose each through a get/set property. Nothing is
/// validated, converted or shared between instances, so each value reads back exactly as it was
/// stored.
/// </summary>
public class CommonFishFriendData
{
   
    /// <summary>
    /// The relation type is kept as a raw string. Nothing here checks it against the values listed
    /// on m_relationType, so any string, empty or null included, is stored as given.
    /// </summary>
    public class FishFriendData
    {
        ///玩家openid
        private string m_openId;

        ///玩家是否定位到当前地理位置（true-显示了，false-没有显示）	
        private location m_loc;

        /// 玩家当前和AppUser的关系.
        /// 
        /// 如果返回的是"APP_COMMON_FRIEND"表示是应用和该玩家“好友”对应的openid。
        /// 如果返回的是"COMMON_FRIEND" 表示是应用和该玩家“朋友”对应的openid。
        /// 如果返回的是"NONE"表示当前玩家没有任何关系.
        private string m_relationType;

        ///玩家的昵称
        private string m_nickName;

        ///玩家的头像地址
        private string m_pic;

        ///玩家性别.
        private string m_gender;

        ///游戏中心的登陆状态 1 开启 0 关闭
        private int m_gameCenterLogin;

        ///游戏中心 用户贵族等级
        private int m_nobleLevel;

        /// <summary>
        /// loc is kept by reference because location is a class, so later edits to that object show
        /// through Location. A null loc is accepted.
        /// </summary>
        public FishFriendData(string openId, location loc, string relationType, string nickName, string pic, string gender,int _gameCenterLogin,int _nobleLvel)
        {
            m_openId = openId;
            m_loc = loc;
            m_relationType = relationType;
            m_nickName = nickName;
            m_pic = pic;
            m_gender = gender;
            m_gameCenterLogin = _gameCenterLogin;
            m_nobleLevel = _nobleLvel;
        }

        /// Openid属性
        public string OpenId
        {
            get { return m_openId; }
            set { m_openId = value; }
        }

        ///location属性
        public location Location
        {
            get { return m_loc; }
            set { m_loc = value; }
        }

        /// 关系类型属性
        public string RelationType
        {
            get { return m_relationType; }
            set { m_relationType = value; }
        }

        /// Nickname属性
        public string Nickname
        {
            get { return m_nickName; }
            set { m_nickName = value; }
        }

        /// Pic属性
        public string Pic
        {
            get { return m_pic; }
            set { m_pic = value; }
        }

        /// Gender属性
        public string Gender
        {
            get { return m_gender; }
            set { m_gender = value; }
        }

        /// <summary>
        /// The login flag is a plain int. Values other than the 1 and 0 named on the field are
        /// stored unchanged.
        /// </summary>
        public int gameCenterLogin
        {
            get { return m_gameCenterLogin; }
            set { m_gameCenterLogin = value; }
        }

        /// <summary>
        /// No range is enforced, so zero or negative levels are stored as given.
        /// </summary>
        public int nobleLevel
        {
            get { return m_nobleLevel; }
            set { m_nobleLevel = value; }
        }
        
    }

    //请求中的类
    public class FishFriendRequest
    {
        ///请求ID.
        private string m_requestId;

        ///请求者昵称url编码格式
        private string m_nickName;

        ///请求者头像
        private string m_picture;

        ///请求者openid.
        private string m_openId;

        ///请求过期之前的时间（此处用的是windows系统返回的时间，以秒为单位）
        private int m_expiredTime;

        /// <summary>
        /// The expiry is stored as the given int of seconds. It is not converted or compared with
        /// the current time here.
        /// </summary>
        public FishFriendRequest(string requestId, string nickName, string picture, string openId, int expiredtime)
        {
            m_requestId = requestId;
            m_nickName = nickName;
            m_picture = picture;
            m_openId = openId;
            m_expiredTime = expiredtime;
        }

        /// 请求ID属性
        public string RequestId
        {
            get { return m_requestId; }
            set { m_requestId = value; }
        }

        /// 请求者昵称属性
        public string NickName
        {
            get { return m_nickName; }
            set { m_nickName = value; }
        }

        /// 请求者头像属性
        public string Picture
        {
            get { return m_picture; }
            set { m_picture = value; }
        }

        /// 请求者openid属性
        public string OpenId
        {
            get { return m_openId; }
            set { m_openId = value; }
        }

        /// 请求过期之前的时间（此处用的是windows系统返回的时间，以秒为单位）
        public int Expiredtime
        {
            get { return m_expiredTime; }
            set { m_expiredTime = value; }
        }
    }

}

/// <summary>
/// Mutable place-and-distance holder. FishFriendData keeps it by reference, so one instance can be
/// shared, and an edit made through any holder is seen by all of them.
/// </summary>
public class location
{
    //省份的名字.
    private string m_province;

    //城市的名字.
    private string m_city;

    //运行此代码的手机设备和玩家的距离，即如果玩家在距离我们m_distance米的范围之内，这个我们是可以搜到这个玩家的
    private float m_distance;

    /// <summary>
    /// Any float is accepted for distance, zero or negative included.
    /// </summary>
    public location(string province, string city, float distance)
    {
        m_province = province;
        m_city = city;
        m_distance = distance;
    }

    public string Province
    {
        get { return m_province; }
        set { m_province = value; }
    }

    public string City
    {
        get { return m_city; }
        set { m_city = value; }
    }

    public float Distance
    {
        get { return m_distance; }
        set { m_distance = value; }
    }
}
