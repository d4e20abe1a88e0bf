/*
 * Holds serializable data that describes a source-link lookup and its results. VSSRCLinkData is
 * the request: a file, class, member, namespace and position. VSSRCLinkResult is the outcome code.
 * For a bulk search, VSSRCFindRefResult carries a result code and a list of VSSRCFindRefData, one
 * per file and class. Each of those maps a member key string to a VSSRCFindRefPointData that
 * collects RefPoint positions. RefPoint converts itself to and from the text form "x,y" or
 * "x,y,relationIndex".
 */
using System;
using System.Collections.Generic;

/// <summary>
///VSSRCLinkData の概要の説明です
/// </summary>

namespace SYMERIX.LinkInterProcess
{
    /// <summary>
    /// Every member has an explicit integer value, so the numeric code stays fixed even if members
    /// are reordered or the value is stored as a number.
    /// </summary>
    public enum VSSRCLinkResult
    {
        /// <summary>
        /// 成功
        /// </summary>
        SUCCESS = 0,

        /// <summary>
        /// ファイル指定時、指定したファイルが存在しない
        /// </summary>
        ERROR_NOEXISTFILE = 1,

        /// <summary>
        /// ファイルは存在するが、クラスを見つけることできなかった
        /// </summary>
        WARNING_NOCLASS = 2,

        /// <summary>
        /// ファイルとクラスは見つかったが、アトリビュート・メソッドは見つからない
        /// </summary>
        WARNING_NOATTRIBUTEMETHOD = 3,

        /// <summary>
        /// C# ディレクトリが設定データがされていない（一括サーチ時）
        /// </summary>
        ERROR_SETTING = 4,

        /// <summary>
        /// その他のエラー
        /// </summary>
        ERROR_OTHER = 5,

        /// <summary>
        /// 定義・参照ジャンプのコマンドが見つからない
        /// </summary>
        CommandFind = 6,

    }

    /// <summary>
    /// 他のクラスから受け取る引数
    /// </summary>
    [Serializable]
    public class VSSRCLinkData
    {
        /// <summary>
        /// 検索対象のファイル名、NULLの場合は一括サーチを意味するパスは絶対パスで指定　SYMERIX.Const.Path.Macro_CSHARRRE_DirPath　などで使用
        /// </summary>
        public string _srcFileName;

        /// <summary>
        /// 検索対象のクラス名
        /// </summary>
        public string _linkClassName;

        /// <summary>
        /// 検索対象のアトリビュート・メソッド
        /// </summary>
        public string _linkAttributeMethod;

        /// <summary>
        /// ネームスペース
        /// </summary>
        public string _linkNameSpace = string.Empty;


        /// <summary>
        /// Has no initializer, so it stays null unless a caller assigns a RefPoint.
        /// </summary>
        public RefPoint _linkLinePoint;

        /// <summary>
        /// ネームスペースが見つからなかった場合、警告を出すかどうかのフラグ
        /// </summary>
        public bool _showMSGnotFindWarning = true;
    }

    /// <summary>
    /// VSSRCLinkで見つからなかった場合にクラス名と関連するアトリビュート情報と引数情報
    /// </summary>
    [Serializable]
    public class TMLinkType
    {
        /// <summary>
        /// クラス名
        /// </summary>
        public string _typeName;

        /// <summary>
        /// フルタイプ名
        /// </summary>
        public string _fullTypeName;
    }
    /// <summary>
    /// Pairs a parameter name with its TMLinkType. Both fields start as null.
    /// </summary>
    [Serializable]
    public class TMLinkParameter
    {
        /// <summary>
        /// パラメータ名
        /// </summary>
        public string _name;

        /// <summary>
        /// 引数型
        /// </summary>
        public TMLinkType _type;
    }

    /// <summary>
    /// Describes one member: its name, its return type and its parameter list. _returnValue and
    /// _argumentParameterList stay null until they are filled, which is how an unresolved member
    /// shows.
    /// </summary>
    [Serializable]
    public class TMLinkAttribueMethod
    {
        /// <summary>
        /// アトリビュート・メソッド
        /// </summary>
        public string _name;

        /// <summary>
        /// 型とフルタイプ、見つかればNULL以外が入る
        /// </summary>
        public TMLinkType _returnValue;

        /// <summary>
        /// アトリビュート・メソッドの引数リストを型とフルタイプ、見つかればNULL以外が入る
        /// </summary>
        public List<TMLinkParameter> _argumentParameterList;

        /// <summary>
        /// ターゲットがアトリビュートか？
        /// </summary>
        public bool _attributeNonType;
    }

    /// <summary>
    /// 一括サーチの結果クラス
    /// </summary>
    [Serializable]
    public class VSSRCFindRefResult
    {
        /// <summary>
        /// Does nothing itself. The field initializers below set _result to ERROR_OTHER, so a
        /// result that is never updated reports failure, and _refDataList stays null until it is
        /// assigned.
        /// </summary>
        public VSSRCFindRefResult()
        {

        }

        /// <summary>
        /// 検索した結果（VSSRCLinkResultのみ初期化してある）
        /// </summary>
        public VSSRCLinkResult _result = VSSRCLinkResult.ERROR_OTHER;

        /// <summary>
        /// 見つかったデータのリスト
        /// </summary>
        public List<VSSRCFindRefData> _refDataList;
    }

    /// <summary>
    /// 一括サーチ用クラス
    /// </summary>
    [Serializable]
    public class VSSRCFindRefData
    {
        /// <summary>
        /// 検索対象のファイル名、NULLの場合は一括サーチを意味するパスは絶対パスで指定　SYMERIX.Const.Path.Macro_CSHARRRE_DirPath　などで使用
        /// </summary>
        public string _srcFileName;

        /// <summary>
        /// 検索対象のクラス名
        /// </summary>
        public string _className;

        /// <summary>
        /// アトリビュート.メソッドのキー（string）とその行番号（ファイルとクラスは同じ検索ファイル・クラス）
        /// </summary>
        public Dictionary<string, VSSRCFindRefPointData> _lineDataDic = new Dictionary<string, VSSRCFindRefPointData>();
    }

    /// <summary>
    /// 一括サーチ用サブクラス
    /// </summary>
    [Serializable]
    public class VSSRCFindRefPointData
    {
        /// <summary>
        /// アトリビュートとメソッド情報
        /// </summary>
        public TMLinkAttribueMethod _attribulteMethodData;

        /// <summary>
        /// アトリビュートとメソッドを結合した文字列
        /// </summary>
        public string _atterMethodName;

        /// <summary>
        /// 行リスト（X,Y）
        /// </summary>
        public List<RefPoint> _lineList = new List<RefPoint>();

        /// <summary>
        /// The new entry's _lineList starts with exactly one element, the given point. That point
        /// is added without a check, so a null point becomes a null element.
        /// </summary>
        public VSSRCFindRefPointData(string attrMethodName, TMLinkAttribueMethod attrMethodData, RefPoint point)
        {
            _atterMethodName = attrMethodName;
            _attribulteMethodData = attrMethodData;
            // _lineList is created by its field initializer, which runs before this constructor
            // body, so the list already exists here.
            _lineList.Add(point);
        }

    }

    /// <summary>
    /// A position made of _x, _y and an optional relation index. DATA_FAILE (-1) marks coordinates
    /// that are unset or failed to parse. RELATIONINDEX_EMPTY (0) means no relation index.
    /// </summary>
    [Serializable]
    public class RefPoint
    {
        public const int DATA_FAILE = -1;
        public const int RELATIONINDEX_EMPTY = 0;

        public int _x;
        /// <summary>
        /// リストインデックスから１インクリメントしたナンバー
        /// </summary>
        public int _y;

        /// <summary>
        /// 後で検索するための、元ファイルとの関係クラスの先頭位置から数えたインデックス
        /// </summary>
        public int _relationIndex;

        /// <summary>
        /// Starts as a failed point, -1,-1 with no relation index, until real values are set.
        /// </summary>
        public RefPoint()
        {
            this._x = DATA_FAILE;
            this._y = DATA_FAILE;
            this._relationIndex = RELATIONINDEX_EMPTY;
        }
        public RefPoint(int x, int y)
        {
            this._x = x;
            this._y = y;
            this._relationIndex = RELATIONINDEX_EMPTY;
        }

        public RefPoint(int x, int y, int relationIndex)
        {
            this._x = x;
            this._y = y;
            this._relationIndex = relationIndex;
        }

        /// <summary>
        /// Builds the text that SetPointString reads back. For example, (3,7,0) gives "3,7" and
        /// (3,7,2) gives "3,7,2". A relation index of 0 is left out, and parsing a two-part string
        /// gives 0 again, so the round trip keeps the same value.
        /// </summary>
        public string GetPointString()
        {
            string retLine = _x.ToString();
            retLine += ",";
            retLine += _y.ToString();
            //relationIndexが0の時は出力しない
            if (_relationIndex != RELATIONINDEX_EMPTY)
            {
                //有効な情報を出力
                retLine += ",";
                retLine += _relationIndex.ToString();
            }
            return retLine;
        }

        /// <summary>
        /// 引数の文字列をパースして、元の_x,_yを書き換える
        /// パースに失敗した場合、_x,_yはDATA_FAILEになる
        /// </summary>
        /// <param name="lineData"></param>
        /// <returns>パースに成功したか</returns>
        public bool SetPointString(string lineData)
        {
            // The fields are reset first, so the early return below leaves the failure markers in
            // place.
            this._x = DATA_FAILE;
            this._y = DATA_FAILE;
            this._relationIndex = RELATIONINDEX_EMPTY;

            // Only the first three parts are read. "1,2,3,4" succeeds with x=1, y=2 and relation
            // index 3. A trailing comma, as in "3,7,", makes the third part empty, so the whole
            // parse fails.
            string[] splitPoint = lineData.Split(',');

            //2つの要素が含まれているか
            if (splitPoint.Length < 2)
            {
                //NO -> 無効
                return false;
            }

            //X,Yが数字か
            if (int.TryParse(splitPoint[0], out this._x) &&
                int.TryParse(splitPoint[1], out this._y))
            {
                //3つ目の要素があるか
                if (splitPoint.Length == 2)
                {
                    //NO
                    return true;
                }

                //3つ目の要素は数字か
                if (int.TryParse(splitPoint[2], out this._relationIndex))
                {
                    //YES
                    return true;
                }
            }

            //どこかで失敗した場合
            this._x = DATA_FAILE;
            // int.TryParse writes 0 to its out argument when it fails, which can leave partial
            // values. For "5,x", _x would be 5 and _y would be 0, so the failure markers are
            // restored here.
            this._y = DATA_FAILE;
            this._relationIndex = RELATIONINDEX_EMPTY;
            return false;

        }
    }
}
