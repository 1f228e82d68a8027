/*
 * Contract for the persistence layer behind the advice features. It covers insert, select-all and
 * delete calls for the hide, like and bookmark lists, and inserts and reads for advice,
 * recommendations, praise and recent advice. It also stores recorded operations and their actions,
 * and reads the data for dashboard and top reports.
 */
using AdviceManagement.Models;
using System;
using System.Collections.Generic;

namespace AdviceManagement.Interfaces
{
    public interface IDataAccess
    {
        int AddToHideAdvice(HideAdvice advice);
        int AddToLikeAdvice(LikeAdvice advice);
        int AddToBookmarkAdvice(BookmarkAdvice advice);

        List<HideAdvice> SelectAllHideAdvice();
        List<LikeAdvice> SelectAllLikeAdvice();
        List<BookmarkAdvice> SelectAllBookmarkAdvice();

        /// <summary>
        /// Hide entries are removed by a string idNumber, whereas like and bookmark entries are
        /// removed by an integer advice number.
        /// </summary>
        int DeleteFromHideAdvice(string idNumber);
        int DeleteFromLikeAdvice(int adviceNumber);

        int DeleteFromBookmarkAdvice(int adviceNumber);
        List<Advice> SelectAllAdvice();

        List<AdviceRecommendation> SelectAllAdviceRecommendation();

        List<AdvicePraise> SelectAllAdvicePraise();

        List<AdviceLike> SelectAllAdviceLike();

        List<LitAdvice> SelectAllRecentAdv();

        void AddToRecAdvice(LitAdvice advice);

        void AddToAdvice(Advice advice);

        void AddToAdviceRecommendation(AdviceRecommendation advice);

        void AddToAdvicePraise(AdvicePraise advice);

        void AddToAdviceLike(AdviceLike advice);

        void AddToRecOperation(RecOperation operation);

        void DeleteRecOperations(List<RecOperation> operations);

        List<RecOperation> SelectRecOperations();
        /// <summary>
        /// baseDT is passed by ref, so a call may change the caller's DateTime as well as returning
        /// the bool result.
        /// </summary>
        bool SearchOperation(string strAction,  List<string> input, int hwnd, int bfTimeMs, ref DateTime baseDT);

        void AddToRecOperationAction(RecOperationAction operationAction);

        List<RecOperationAction> SelecRecOperationAction();

        List<LitAdvice> SelectReportAdv(int days);

        void AddToFunctionKeys(FunctionKey key);

        List<DashboardReport> SelectDashboard();

        /// <summary>
        /// CreateTopTable returns the same DashboardReport type as SelectDashboard.
        /// </summary>
        List<DashboardReport> CreateTopTable();

        void AddToTop(Top top);

        List<Top> SelectTops();

        void UpdateTops(List<Top> tops);

        void UpdateDB();
    }
}
