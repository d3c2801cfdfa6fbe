// Plain stand-in of the ad service: only the flag this project sets.
public class AdsManager : SingeltonBase<AdsManager>
{
    public bool isLevelStart;
}
