/*
 * The view layer of a query designer: it wraps a QueryCtrl and turns the inner and user conditions
 * in its Info into QueryCondDesignerView objects bound to the same owner. DisplayResult and Init
 * do no work and return 0.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using RALVAZA.Base;

namespace RALVAZA.Lib.QueryDesigner
{
    /// <summary>
    /// 查询设计器视图层抽象
    /// </summary>
    public class QueryDesignerView
    {
        public int DisplayResult()
        {
            return 0;
        }

        private QueryCtrl _Owner = null;
        public QueryDesignerView(QueryCtrl owner)
        {
            _Owner = owner;
        }
        public QueryCtrl Owner
        {
            get { return _Owner; }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <returns></returns>
        public int Init()
        {
            return 0;
        }

        /// <summary>
        /// 内部条件的界面显示
        /// </summary>
        public List<QueryCondDesignerView> InneCondDesignerViews
        {
            // Builds a new list of new view objects on every read, so each read reflects the
            // current InnerConds and yields distinct objects. Callers that want to keep the views
            // must hold on to the list.
            get
            {
                List<QueryCondDesignerView> QueryCondDesignerViewList = new List<QueryCondDesignerView>();
                QueryCondDesignerView QueryCondDesignerView;
                foreach (QryCondInfo queryCondInfo in _Owner.Info.InnerConds)
                {
                    QueryCondDesignerView = new QueryCondDesignerView(queryCondInfo, this.Owner);
                    QueryCondDesignerViewList.Add(QueryCondDesignerView);
                }

                return QueryCondDesignerViewList;       

            }
        }
        /// <summary>
        /// 用户条件的界面显示
        /// </summary>
        public List<QueryCondDesignerView> UserCondDesignerViews
        {
            // Built the same way from UserConds, and also rebuilt on every read.
            get
            {
                List<QueryCondDesignerView> QueryCondDesignerViewList = new List<QueryCondDesignerView>();
                QueryCondDesignerView QueryCondDesignerView;
                foreach (QryCondInfo queryCondInfo in _Owner.Info.UserConds)
                {
                    QueryCondDesignerView = new QueryCondDesignerView(queryCondInfo, this.Owner);
                    QueryCondDesignerViewList.Add(QueryCondDesignerView);
                }

                return QueryCondDesignerViewList;       
            }
        }
    }
}
