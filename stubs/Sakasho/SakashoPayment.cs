// Stand-in for SakashoPayment (Sakasho SDK): in-app purchases. There is no store here, so it answers unpaid: nothing bought, nothing to recover.
using System.Text.Json.Nodes;

public class SakashoPayment
{
    public static SakashoAPICallContext GetProducts(SakashoProductCriteria criteria, int page, int count, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["products"] = new JsonArray() }));
    }

    // Set only by a test's own call: the store takes the payment.
    public static bool Paid;

    // Unpaid: the store takes no payment, which the caller sees as a store error.
    public static SakashoAPICallContext Purchase(int productId, int quantity, int storeType, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        if (Paid)
            return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject()));
        return SakashoCallQueue.Fail(onSuccess, onError, new SakashoError("STORE_SERVER_ERROR", 0));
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

    // The payments made: none.
    public static SakashoAPICallContext GetPayments(string cursor, SakashoSystemCallback.OnSuccess onSuccess, SakashoSystemCallback.OnError onError)
    {
        return SakashoCallQueue.Success(onSuccess, onError, SakashoServer.Json(new JsonObject { ["payments"] = new JsonArray() }));
    }
}
