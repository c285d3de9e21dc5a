/*
 * Callbacks for sign-in with an id, sign-out, and integer response codes.
 */
using UnityEngine;

public interface GoogleSignInListener {

    void OnSignIn(string id);

    void OnSignOut();

    void OnResponse(int code);
}
