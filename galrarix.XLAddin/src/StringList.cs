/*
 * Declares internal options for sort order and row or column direction.
 */
namespace galrarix.XLAddin {
    enum SplitOrder {
        Natural,
        Asc,
        Desc
    }

    enum SplitDirection {
        Rows,
        Columns
    }
}
