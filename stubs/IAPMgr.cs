// Stand-in for the billing service: nothing is bought here, so hasPurchased stays false (unpaid);
// only a test's own call may set it.
public class IAPMgr : SingletonMonoBehaviour<IAPMgr>
{
    public bool hasPurchased;
}
