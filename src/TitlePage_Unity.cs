using System.Collections;

// 에디터용 타이틀: 로그인/결제 서비스가 없으니 기다리지 않는다. 나머지는 TitlePage_Mobile 과 같다
public class TitlePage_Unity : TitlePage_Mobile
{
    public TitlePage_Unity(App app) : base(app)
    {
    }

    protected override IEnumerator waitServices()
    {
        yield break;
    }
}
