// Stand-in for the Google2u spreadsheet importer: the two interfaces that its generated tables
// implement. Nothing calls through them.
namespace Google2u
{
    public interface IGoogle2uDB { }
    public interface IGoogle2uRow { }
}
