// Stand-in for SakashoPayment (Sakasho SDK): in-app purchases. There is no store here, so it answers unpaid: nothing bought, nothing to recover.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;

[assembly: InternalsVisibleTo("Game.Tests")]

public class SakashoPayment
{
    // Product ids a test lets the store take payment for. Only a test's own call adds to it
    // (TestSetPaid is internal to the stand-ins and the test project; no game path reaches it).
    private static readonly List<int> s_PayableProducts = new List<int>();

    // Product ids bought, oldest first.
    private static readonly List<int> s_Payments = new List<int>();

    internal static void TestSetPaid(int productId)
    {
        s_PayableProducts.Add(productId);
    }

    public static SakashoAPICallContext GetProducts(SakashoProductCriteria criteria, int page, int count, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["products"] = new JsonArray() }));
    }

    // Unpaid: the store takes no payment, which the caller sees as a store error. A product a test
    // let be paid is bought.
    public static SakashoAPICallContext Purchase(int productId, int quantity, int storeType, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        if (!s_PayableProducts.Contains(productId))
        {
            return SakashoCallQueue.Fail(onSuccess, onError, new SakashoError("STORE_SERVER_ERROR", 0));
        }
        s_Payments.Add(productId);
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["product_id"] = productId }));
    }

    // No purchase was left unfinished.
    public static SakashoAPICallContext GetPurchasingStatus(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        JsonObject json = new JsonObject
        {
            ["aborted_transaction_exists"] = false,
            ["recoverable_products"] = new JsonArray(),
        };
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(json));
    }

    // Nothing to recover.
    public static SakashoAPICallContext Recover(SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        JsonObject json = new JsonObject
        {
            ["success"] = new JsonArray(),
        };
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(json));
    }

    // The payments made, newest first: none, unless a test let a purchase be paid.
    public static SakashoAPICallContext GetPayments(string cursor, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        JsonArray payments = new JsonArray();
        for (int i = s_Payments.Count - 1; i >= 0; i--)
        {
            payments.Add(new JsonObject { ["product_id"] = s_Payments[i], ["state"] = "SUCCESS" });
        }
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["payments"] = payments }));
    }
}
