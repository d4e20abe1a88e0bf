/*
 * Captures an open document and its selection's anchor point, display column as x and line as y,
 * so the caret can later be moved back there.
 */
using EnvDTE;

using SYMERIX.LinkInterProcess;

namespace SYMERIX.VSLinkDataProc
{
    public class SelectDocumentData
    {
        public Document _doc;

        public bool _selectionChange;

        public RefPoint _beforPoint;

        public SelectDocumentData(Document doc)
        {
            this._doc = doc;

            TextSelection sel = (TextSelection)doc.Selection;
            VirtualPoint aPoint = sel.AnchorPoint;
            this._beforPoint = new RefPoint(aPoint.VirtualDisplayColumn, aPoint.Line);
        }
    }
}
