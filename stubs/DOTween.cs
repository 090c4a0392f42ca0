// Stand-in for the DOTween tweening library: DngnMgr imports its namespace and calls nothing in it.
namespace DG.Tweening { }
