using UnityEngine;
/// <summary>
/// Extende ScrollViews (UIScrollView) nativas do NGUI para permitir resetar o "momentum" do scrollview.
/// Útil para casos como quando scrollview para de arrastar, mas por algum motivo o panel não pode executar ações
/// como Destroyer do NGUI. Assim, em certos casos é necessário acessar a função CancelMomentum.
/// </summary>
public class UIRenrenorScrollView : UIScrollView
{	
	public void CancelMomentum()
	{
		// Clearing both the momentum and the move flag stops the view from drifting on after a
		// drag.
		mMomentum = Vector3.zero;
		mShouldMove = false;		
	}
}
