/*
 * Names the axes a scroll may move along: X, Y or both.
 */
namespace BrireTix.Thinkscroller
{
    public  enum ScrollConstraints
    {
        X,
        Y,
        XY
	}

}
